/*
 * Wraps an image so that images can be compared by content, using a 64 bit hash computed once in
 * the constructor.
 */
using System.Drawing;
using DevExpress.XtraPrinting.Drawing;
using DevExpress.Utils;

namespace DevExpress.XtraPrinting.Native
{
	public class ImageInfo {
		readonly Image image;
		readonly long hashCode;
		public Image Image {
			get { return image; }
		}
		public ImageInfo(Image image) {
			this.image = image;
			this.hashCode = HtmlImageHelper.GetImageHashCode(image);
		}
		public override bool Equals(object obj) {
			ImageInfo info = obj as ImageInfo;			
			// Two infos are equal when the runtime types of their images match and their stored
			// hashes match.
			return info != null && image.GetType() == info.Image.GetType() && hashCode == info.hashCode;
		}
		public override int GetHashCode() {
			// The 64 bit hash is cut down to an int, so equal infos always give equal hash codes.
			return (int)hashCode;
		}
	}
}
