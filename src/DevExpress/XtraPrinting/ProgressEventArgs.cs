/*
 * Progress report holding a current position and a maximum exactly as the caller gave them, with
 * no range check between the two.
 */
namespace DevExpress.XtraPrinting {
	using System;

	public class ProgressEventArgs : EventArgs {
		int position;
		int maximum;
		public int Position { get { return position; } }
		public int Maximum { get { return maximum; } }
		public ProgressEventArgs(int position, int maximum) {
			this.position = position;
			this.maximum = maximum;
		}
	}
}
