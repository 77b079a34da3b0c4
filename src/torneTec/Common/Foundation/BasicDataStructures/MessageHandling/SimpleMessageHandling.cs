/*
 * Binds one fixed label namespace to a shared SimpleNamespacedMessageHandling and forwards each
 * context and message call to it with that namespace placed before the label. Several instances
 * can share one namespaced handler, each contributing its own namespace, so that all of them go
 * through the same context and message handling. No call in this class handles messages itself.
 */
using System.Collections.Generic;

using torneTec.Common.Foundation.FundamentalTypes;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.MessageHandling
{
	public class SimpleMessageHandling : MessageHandlingBase
	{
		/// <summary>
		/// Added as the first argument to every forwarded call, so messages sent through this
		/// instance stay apart from those of other namespaces.
		/// </summary>
		private string labelNamespace;
		private SimpleNamespacedMessageHandling simpleNamespacedMessageHandling;
		
		
		/// <summary>
		/// Both arguments are stored as given, and every later call uses the stored handler.
		/// </summary>
		public SimpleMessageHandling(
			string labelNamespace,
			SimpleNamespacedMessageHandling sNMH)
		{
			this.labelNamespace = labelNamespace;
			this.simpleNamespacedMessageHandling = sNMH;
		}

		public override void CreateContext1(string label,
			IList<Pair<string, object>> namedArgs)
		{
			this.simpleNamespacedMessageHandling.CreateContext1(
				this.labelNamespace, label, namedArgs);
		}

		public override IMessageContext PeekContext1(string label,
			IList<Pair<string, object>> namedArgs)
		{
			return this.simpleNamespacedMessageHandling.PeekContext1(
				this.labelNamespace, label, namedArgs);
		}

		public override void PopContext1(
			string label, IList<Pair<string, object>> namedArgs)
		{
			this.simpleNamespacedMessageHandling.PopContext1(
				this.labelNamespace, label, namedArgs);
		}

		public override void PushContext1(string label,
			IMessageContext context, IList<Pair<string, object>> namedArgs)
		{
			this.simpleNamespacedMessageHandling.PushContext1(
				this.labelNamespace, label, context, namedArgs);
		}

		public override void Info1(
			string label, IList<Pair<string, object>> namedArgs)
		{
			this.simpleNamespacedMessageHandling.Info1(
				this.labelNamespace, label, namedArgs);
		}

		public override void Trace1(
			string label, IList<Pair<string, object>> namedArgs)
		{
			this.simpleNamespacedMessageHandling.Trace1(
				this.labelNamespace, label, namedArgs);
		}
	}
}
