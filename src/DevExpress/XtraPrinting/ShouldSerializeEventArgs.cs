/*
 * Event data naming a property. ShouldSerialize starts as null and stays null unless a handler
 * sets it.
 */
using System;
using System.Windows.Forms;

namespace DevExpress.XtraPrinting {
	public class ShouldSerializeEventArgs : EventArgs {
		public string PropertyName { get; private set; }
		public Boolean? ShouldSerialize { get; set; }
		public ShouldSerializeEventArgs(string propertyName) {
			this.PropertyName = propertyName;
		}
	}
}
