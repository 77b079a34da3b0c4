/*
 * Maps document bands to content algorithms. SetAlgorithm replaces any earlier entry for the same
 * band, GetAlgorithm returns null for a band that was never set, and disposing clears every entry.
 */
using System;
using System.Collections.Generic;
using DevExpress.XtraPrinting.Native;
namespace DevExpress.XtraPrinting.Native {
	class PageContentService : IPageContentService, IDisposable {
		Dictionary<DocumentBand, IPageContentAlgorithm> dictiaonary = new Dictionary<DocumentBand, IPageContentAlgorithm>();
		public void SetAlgorithm(DocumentBand docBand, IPageContentAlgorithm algorithm) {
			dictiaonary[docBand] = algorithm;
		}
		public IPageContentAlgorithm GetAlgorithm(DocumentBand docBand) {
			IPageContentAlgorithm algorithm;
			if(!dictiaonary.TryGetValue(docBand, out algorithm))
				return null;
			return algorithm;
		}
		void IDisposable.Dispose() {
			dictiaonary.Clear();
		}
	}
}
