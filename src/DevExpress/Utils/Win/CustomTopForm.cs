/*
 * Top-level form base that adds window class style bits whenever its creation parameters are read.
 * Subclasses get one further bit by overriding HasSystemShadow.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DevExpress.Utils.Win {
	[ToolboxItem(false)]
	public class CustomTopForm : TopFormBase {
		public CustomTopForm() : base() {
		}
		protected override CreateParams CreateParams {
			[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, UnmanagedCode = true), System.Security.Permissions.UIPermission(System.Security.Permissions.SecurityAction.LinkDemand, Window = System.Security.Permissions.UIPermissionWindow.AllWindows)]
			get {
				CreateParams cp = base.CreateParams;
				cp.ClassStyle |= 0x0800;
				if(HasSystemShadow) {
					// Requires OS version 5.1 or later: 5.0 fails both tests, while 5.1 and 6.0
					// pass.
					if(Environment.OSVersion.Version.Major > 5 || Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor > 0)
						cp.ClassStyle |= 0x00020000;
				}
				return cp;
			}
		}
		/// <summary>
		/// Defaults to false, so only subclasses that override it get the extra class style.
		/// </summary>
		protected virtual bool HasSystemShadow { get { return false; } }
	}
}
