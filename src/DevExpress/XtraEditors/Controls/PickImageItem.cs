/*
 * An obsolete alias for the image combo box item that adds no behaviour of its own. Every
 * constructor ends up in the three-argument base constructor, with null for a missing description
 * or value and -1 for a missing image index.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ListControls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Popup;
namespace DevExpress.XtraEditors.Controls {
    [Obsolete("Use the ImageComboBoxItem item instead.")]
    public class PickImageItem : ImageComboBoxItem {
        /// <summary>
        /// The parameterless form passes an empty string as the description, while the other
        /// overloads that omit a description pass null.
        /// </summary>
        public PickImageItem() : this("", null) { }
        public PickImageItem(string description, object value, int imageIndex) : base(description, value, imageIndex) { }
        public PickImageItem(string description, object value) : this(description, value, -1) { }
        public PickImageItem(object value, int imageIndex) : this(null, value, imageIndex) { }
        public PickImageItem(string description, int imageIndex) : this(description, null, imageIndex) { }
        public PickImageItem(int imageIndex) : this(null, null, imageIndex) { }
        public PickImageItem(object value) : this(null, value, -1) { }
        public PickImageItem(string description) : this(description, null, -1) { }
    }
}
