/*
 * A painter for the image combo box editor that adds nothing to the button edit painter, so all of
 * its drawing comes from the base class.
 */
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;
using DevExpress.XtraEditors.Drawing;
namespace DevExpress.XtraEditors.Drawing
{
    public class ImageComboBoxEditPainter : ButtonEditPainter
    {
        public ImageComboBoxEditPainter() : base()
        {
        }
    }
}
