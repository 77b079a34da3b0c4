/*
 * Answers a Coded UI identify-control message by writing a numeric code for the sender's editor
 * type into the message result. When CodedUIUtils.IsIdentifyControlMessage does not accept the
 * message, the message is left untouched. Type tests are nested, and each inner test runs only
 * after its outer test matched, so specific types are tried before a branch falls back to its
 * outer type's code. A sender that matches none of the tests gets DXControlsSupported.Default.
 */
using System;
using System.Windows.Forms;
using DevExpress.Utils.CodedUISupport;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraTab;
namespace DevExpress.XtraEditors.CodedUISupport {
	class CodedUIMessagesHandler {
		public static void ProcessMessage(ref Message message, object sender) {
			// The ref message is changed only inside this branch, and result always ends with one
			// enum value.
			if(CodedUIUtils.IsIdentifyControlMessage(ref message, sender)) {
				DXControlsSupported result = DXControlsSupported.Default;
				// Text-based editors are resolved from most specific to least specific. For
				// example, a ButtonEdit that is neither a PopupBaseEdit nor a TimeEdit, SpinEdit
				// or HyperLinkEdit gets DXControlsSupported.ButtonEdit.
				if(sender is TextEdit) {
					if(sender is ButtonEdit) {
						if(sender is PopupBaseEdit) {
							if(sender is ComboBoxEdit) {
								if(sender is FontEdit)
									result = DXControlsSupported.FontEdit;
								else if(sender is MRUEdit)
									result = DXControlsSupported.MRUEdit;
								else if(sender is ImageComboBoxEdit)
									result = DXControlsSupported.ImageComboBoxEdit;
								else result = DXControlsSupported.ComboBoxEdit;
							}	else if(sender is CalcEdit)
								result = DXControlsSupported.CalcEdit;
							else if(sender is CheckedComboBoxEdit)
								result = DXControlsSupported.CheckedComboBoxEdit;
							else if(sender is DateEdit)
								result = DXControlsSupported.DateEdit;
							else if(sender is MemoExEdit)
								result = DXControlsSupported.MemoExEdit;
							else if(sender is ColorEdit)
								result = DXControlsSupported.ColorEdit;
							else if(sender is LookUpEditBase)
								result = DXControlsSupported.LookUpEditBase;
							else if(sender is ImageEdit)
								result = DXControlsSupported.ImageEdit;
							else result = DXControlsSupported.PopupBaseEdit;
						} else if(sender is TimeEdit)
							result = DXControlsSupported.TimeEdit;
						else if(sender is SpinEdit)
							result = DXControlsSupported.SpinEdit;
						else if(sender is HyperLinkEdit)
							result = DXControlsSupported.HyperLinkEdit;
						else result = DXControlsSupported.ButtonEdit;
					} else result = DXControlsSupported.TextEdit;
				} else if(sender is CheckEdit)
					result = DXControlsSupported.CheckEdit;
				else if(sender is TextBoxMaskBox)
					result = DXControlsSupported.TextBoxMaskBox;
				else if(sender is SimpleButton) {
					// The button subtypes are tested before the SimpleButton fallback.
					if(sender is CheckButton)
						result = DXControlsSupported.CheckButton;
					else if(sender is DropDownButton)
						result = DXControlsSupported.DropDownButton;
					else result = DXControlsSupported.SimpleButton;
				} else if(sender is PictureEdit)
					result = DXControlsSupported.PictureEdit;
				else if(sender is LabelControl)
					result = DXControlsSupported.LabelControl;
				else if(sender is DevExpress.XtraEditors.Controls.DateEditCalendarBase)
					result = DXControlsSupported.DateEditCalendarBase;
				else if(sender is ProgressBarControl)
					result = DXControlsSupported.ProgressBarControl;
				else if(sender is MarqueeProgressBarControl)
					result = DXControlsSupported.MarqueeProgressBarControl;
				else if(sender is PopupBaseForm)
					result = DXControlsSupported.PopupBaseForm;
				else if(sender is BaseListBoxControl) {
					// A CheckedListBoxControl is tested before the general list box code.
					if(sender is CheckedListBoxControl)
						result = DXControlsSupported.CheckedListBoxControl;
					else result = DXControlsSupported.BaseListBoxControl;
				} else if(sender is TrackBarControl) {
					// The range and zoom track bars are tested before the plain TrackBarControl
					// code.
					if(sender is RangeTrackBarControl)
						result = DXControlsSupported.RangeTrackBarControl;
					else if(sender is ZoomTrackBarControl)
						result = DXControlsSupported.ZoomTrackBarControl;
					else result = DXControlsSupported.TrackBarControl;
				}
				else if(sender is FilterControl)
					result = DXControlsSupported.FilterControl;
				else if(sender is NavigatorBase)
					result = DXControlsSupported.NavigatorBase;
				else if(sender is RadioGroup)
					result = DXControlsSupported.RadioGroup;
				else if(sender is ColorCellsControl)
					result = DXControlsSupported.ColorCellsControl;
				else if(sender is XtraTabPage)
					result = DXControlsSupported.XtraTabPage;
				else if(sender is XtraTabControl)
					result = DXControlsSupported.XtraTabControl;
				else if(sender is XtraMessageBoxForm)
					result = DXControlsSupported.XtraMessageBoxForm;
				else result = DXControlsSupported.Default;
				// The enum value is cast to int and wrapped in an IntPtr, because the Win32
				// message result is what the Coded UI side reads.
				message.Result = new IntPtr((int)result);
			}
		}
	}
}
