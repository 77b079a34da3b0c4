using System;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.Misc
{
	public static partial class DynamicDelegateInvoker
	{
		/// <summary>
		/// Ends one asynchronous call. A TException thrown by the subscriber goes to the exception
		/// handler, if any, together with the subscriber; it never reaches the thread pool.
		/// </summary>
		private static void EndInvoker<TDelegate, TException>(TDelegate del, VoidFunctor<IAsyncResult> endCall, IAsyncResult asyncResult, VoidFunctor<InvokeExceptionInfo<TDelegate>> expHandler)
			where TDelegate : class
			where TException : Exception
		{
			try
			{
				endCall(asyncResult);
			}
			catch (TException ex)
			{
				if (expHandler != null)
					expHandler(new InvokeExceptionInfo<TDelegate>(del, ex));
			}
		}
	}
}
