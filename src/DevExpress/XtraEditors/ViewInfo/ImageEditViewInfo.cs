/*
 * Gives the image editor one of two localized strings as its display text, one for an empty value
 * and one for a picture, instead of any text built from the value itself.
 */
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils.Drawing.Helpers;
namespace DevExpress.XtraEditors.ViewInfo {
    public class ImageEditViewInfo : BlobBaseEditViewInfo {
        public ImageEditViewInfo(RepositoryItem item) : base(item) { }
        protected override void OnEditValueChanged() {
            RefreshDisplayText = false;
            fDisplayText = IsDataEmpty ? Localizer.Active.GetLocalizedString(StringId.ImagePopupEmpty) : Localizer.Active.GetLocalizedString(StringId.ImagePopupPicture);
        }
    }
}
