/*
 * Routes printing-system messages and errors to a message box service. The static Show overloads
 * turn localized string ids into text and choose a caption. They then ask the service provider for
 * a PSMessageBoxBase and pass the call to its virtual Show. The ShowException overloads either
 * show an error box or throw, depending on PrintingSystemBase.CommandExecute. The base instance
 * methods show nothing: Show returns the result it is given, and GetCaption returns the localized
 * default caption.
 */
using System;
using DevExpress.XtraPrinting.Localization;

namespace DevExpress.XtraPrinting.Native {
	public class PSMessageBoxBase {
		public static PSMessageBoxResult Show(PreviewStringId textId, PreviewStringId captionId, PSMessageBoxButtons buttons, PSMessageBoxImage icon, IServiceProvider servProvider) {
			return Show(textId, captionId, buttons, icon, servProvider, defaultResult);
		}
		public static PSMessageBoxResult Show(PreviewStringId textId, PreviewStringId captionId, PSMessageBoxButtons buttons, PSMessageBoxImage icon, IServiceProvider servProvider, PSMessageBoxResult result) {
			return Show(PreviewLocalizer.GetString(textId), PreviewLocalizer.GetString(captionId), buttons, icon, servProvider, result);
		}
		static PSMessageBoxResult Show(string text, string caption, PSMessageBoxButtons buttons, PSMessageBoxImage icon, IServiceProvider servProvider, PSMessageBoxResult result) {
			// Unlike GetCaption, this path needs servProvider to be non-null and to return a
			// PSMessageBoxBase, because the service's Show receives the final text and caption.
			PSMessageBoxBase msgBoxService = servProvider.GetService(typeof(PSMessageBoxBase)) as PSMessageBoxBase;
			return msgBoxService.Show(text, caption, buttons, icon, result);
		}
		public static PSMessageBoxResult Show(PreviewStringId textId, PSMessageBoxButtons buttons, PSMessageBoxImage icon, IServiceProvider servProvider) {
			return Show(PreviewLocalizer.GetString(textId), GetCaption(servProvider), buttons, icon, servProvider, defaultResult);
		}
		public static PSMessageBoxResult Show(PreviewStringId formatId, object[] args, PSMessageBoxButtons buttons, PSMessageBoxImage icon, IServiceProvider servProvider) {
			string format = PreviewLocalizer.GetString(formatId);
			// A null or empty localized format skips the box and returns OK. Otherwise args fill
			// the format, so a format "{0} items" with args {5} shows "5 items".
			return string.IsNullOrEmpty(format) ? defaultResult : Show(string.Format(format, args), GetCaption(servProvider), buttons, icon, servProvider, defaultResult);
		}
		/// <summary>
		/// Uses the registered service's caption, and falls back to the localized Msg_Caption
		/// string when the provider or the service is missing.
		/// </summary>
		static string GetCaption(IServiceProvider servProvider) {
			if(servProvider != null) {
				PSMessageBoxBase msgBoxService = servProvider.GetService(typeof(PSMessageBoxBase)) as PSMessageBoxBase;
				if(msgBoxService != null)
					return msgBoxService.GetCaption();
			}
			return PreviewLocalizer.GetString(PreviewStringId.Msg_Caption);
		}
		public static void ShowException(Exception initialException, IServiceProvider servProvider) {
			ShowException(initialException.Message, GetCaption(servProvider), servProvider, initialException);
		}
		public static void ShowException(string text, IServiceProvider servProvider, Exception initialException) {
			ShowException(text, GetCaption(servProvider), servProvider, initialException);
		}
		public static void ShowException(PreviewStringId id, IServiceProvider servProvider) {
			ShowException(id, servProvider, null);
		}
		public static void ShowException(PreviewStringId id, IServiceProvider servProvider, Exception initialException) {
			ShowException(PreviewLocalizer.GetString(id), GetCaption(servProvider), servProvider, initialException);
		}
		public static void ShowException(PreviewStringId id, PreviewStringId captionId, IServiceProvider servProvider) {
			ShowException(id, captionId, servProvider, null);
		}
		public static void ShowException(PreviewStringId id, PreviewStringId captionId, IServiceProvider servProvider, Exception initialException) {
			ShowException(PreviewLocalizer.GetString(id), PreviewLocalizer.GetString(captionId), servProvider, initialException);
		}
		static void ShowException(string text, string caption, IServiceProvider servProvider, Exception initialException) {
			// During command execution the error becomes an error box with an OK button. Otherwise
			// a plain Exception is thrown, with the text as its message and initialException,
			// which may be null, as its inner exception.
			if(PrintingSystemBase.CommandExecute) {
				Show(text, caption, PSMessageBoxButtons.OK, PSMessageBoxImage.Error, servProvider, defaultResult);
			}
			else
				throw new Exception(text, initialException);
		}
		static readonly PSMessageBoxResult defaultResult = PSMessageBoxResult.OK;
		/// <summary>
		/// The base behaviour shows nothing and returns result unchanged, so a service of this
		/// exact type makes every Show call yield the caller's default result.
		/// </summary>
		public virtual PSMessageBoxResult Show(string text, string caption, PSMessageBoxButtons buttons, PSMessageBoxImage icon, PSMessageBoxResult result) {
			return result;
		}
		public virtual string GetCaption() {
			return PreviewLocalizer.GetString(PreviewStringId.Msg_Caption);
		}
	}
}
