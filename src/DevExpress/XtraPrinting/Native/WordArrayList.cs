/*
 * A plain List of Word items with no added members.
 */
using System.Collections.Generic;
namespace DevExpress.XtraPrinting.Native {
	public class WordArrayList : List<Word> {
		public WordArrayList()
			: base() {
		}
	}
}
