/*
 * Gives message handlers a params-array API for opening, inspecting and closing contexts and for
 * info and trace messages. Each public method forwards to an abstract "1" variant that takes the
 * named arguments as an IList. A params array implements IList, so it is handed on without
 * copying, and when the caller supplies no named arguments it is an empty array.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.MessageHandling
{
	public abstract class
		MessageHandlingBase : IMessageHandling
	{
		/// <summary>
		/// Subclasses implement only these list-based variants; the params methods below route
		/// every call to them.
		/// </summary>
		public abstract void CreateContext1(
			string label, IList<Pair<string, object>> namedArgs);
		public abstract IMessageContext PeekContext1(
			string label, IList<Pair<string, object>> namedArgs);
		public abstract void PopContext1(
			string label, IList<Pair<string, object>> namedArgs);
		public abstract void PushContext1(
			string label, IMessageContext context,
			IList<Pair<string, object>> namedArgs);
		public abstract void Info1(
			string label, IList<Pair<string, object>> namedArgs);
		public abstract void Trace1(
			string label, IList<Pair<string, object>> namedArgs);
		public void CreateContext(string label,
			params Pair<string, object>[] namedArgs)
		{
			this.CreateContext1(label, namedArgs);
		}

		public IMessageContext PeekContext(string label,
			params Pair<string, object>[] namedArgs)
		{
			return this.PeekContext1(label, namedArgs);
		}

		public void PopContext(string label,
			params Pair<string, object>[] namedArgs)
		{
			this.PopContext1(label, namedArgs);
		}

		public void PushContext(string label, IMessageContext context,
			params Pair<string, object>[] namedArgs)
		{
			this.PushContext1(label, context, namedArgs);
		}

		public void Info(string label, params Pair<string, object>[] namedArgs)
		{
			this.Info1(label, namedArgs);
		}

		public void Trace(string label, params Pair<string, object>[] namedArgs)
		{
			this.Trace1(label, namedArgs);
		}
	}
}
