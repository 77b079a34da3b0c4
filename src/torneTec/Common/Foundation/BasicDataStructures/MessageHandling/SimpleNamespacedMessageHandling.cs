/*
 * Routes message-handling calls (context create, peek, pop, push, info, trace) to functors that
 * the host installs, and acts as the factory for per-namespace SimpleMessageHandling objects that
 * call back into it. Create, info and trace each come in two variants, one of which also receives
 * the current context, and setting one variant clears the other. Contexts are looked up through
 * the peek functor, so it must be set before any context-taking variant is used.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.MessageHandling
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.FundamentalTypes;

	public class SimpleNamespacedMessageHandling
	{
		/// <summary>
		/// Fields without a suffix hold the plain variants; those ending in 1 also take the current
		/// context.
		/// </summary>
		private VoidFunctor<string, string, IList<Pair<string, object>>> createContextFunctor;
		private VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> createContextFunctor1;

		private Functor<string, string, IList<Pair<string, object>>, IMessageContext> peekContextFunctor;

		private VoidFunctor<string, string, IList<Pair<string, object>>> popContextFunctor;

		private VoidFunctor<string, string, IMessageContext, IList<Pair<string, object>>> pushContextFunctor;

		private VoidFunctor<string, string, IList<Pair<string, object>>> infoFunctor;
		private VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> infoFunctor1;

		private VoidFunctor<string, string, IList<Pair<string, object>>> traceFunctor;
		private VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> traceFunctor1;

		/// <summary>
		/// The context is whatever the peek functor returns for this namespace, label and
		/// arguments.
		/// </summary>
		private IMessageContext GetCurrentContext(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			return peekContextFunctor.Invoke(labelNamespace, label, namedArgs);
		}

		/// <summary>
		/// The plain variant wins if both are set, though the setters keep at most one. The context
		/// variant first peeks the current context, and with neither set the call does nothing.
		/// </summary>
		private void CallCorrectFunctor(string labelNamespace, string label, IList<Pair<string, object>> namedArgs, VoidFunctor<string, string, IList<Pair<string, object>>> f, VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> f1)
		{
			if (f != null)
			{
				f.Invoke(labelNamespace, label, namedArgs);
				return;
			}
			if (f1 != null)
			{
				f1.Invoke(labelNamespace, label, namedArgs, GetCurrentContext(labelNamespace, label, namedArgs));
				return;
			}
		}

		public IMessageHandling CreateMessageHandling(string labelNamespace)
		{
			return new SimpleMessageHandling(labelNamespace, this);
		}

		public void InitializeMessageHandlingFactory()
		{
			// After this, the factory creates message handling for a namespace by calling
			// CreateMessageHandling on this instance.
			MessageHandlingFactory.SetMessageHandlingFunctor(new Functor<string, IMessageHandling>(CreateMessageHandling));
		}

		public void SetCreateContextFunctor(VoidFunctor<string, string, IList<Pair<string, object>>> f)
		{
			createContextFunctor = f;
			createContextFunctor1 = null;
		}
		public void SetCreateContextFunctor(VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> f)
		{
			createContextFunctor = null;
			createContextFunctor1 = f;
		}

		public void SetPeekContextFunctor(Functor<string, string, IList<Pair<string, object>>, IMessageContext> f)
		{
			peekContextFunctor = f;
		}

		public void SetPopContextFunctor(VoidFunctor<string, string, IList<Pair<string, object>>> f)
		{
			popContextFunctor = f;
		}

		public void SetPushContextFunctor(VoidFunctor<string, string, IMessageContext, IList<Pair<string, object>>> f)
		{
			pushContextFunctor = f;
		}

		public void SetInfoFunctor(VoidFunctor<string, string, IList<Pair<string, object>>> f)
		{
			infoFunctor = f;
			infoFunctor1 = null;
		}
		public void SetInfoFunctor(VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> f)
		{
			infoFunctor = null;
			infoFunctor1 = f;
		}

		public void SetTraceFunctor(VoidFunctor<string, string, IList<Pair<string, object>>> f)
		{
			traceFunctor = f;
			traceFunctor1 = null;
		}

		public void SetTraceFunctor(VoidFunctor<string, string, IList<Pair<string, object>>, IMessageContext> f)
		{
			traceFunctor = null;
			traceFunctor1 = f;
		}

		public void CreateContext1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			CallCorrectFunctor(labelNamespace, label, namedArgs, createContextFunctor, createContextFunctor1);
		}

		/// <summary>
		/// Same lookup that the context-taking variants use, offered to callers.
		/// </summary>
		public IMessageContext PeekContext1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			return GetCurrentContext(labelNamespace, label, namedArgs);
		}

		public void PopContext1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			popContextFunctor.Invoke(labelNamespace, label, namedArgs);
		}

		/// <summary>
		/// Pushes a context token, as handed out by PeekContext1, back onto the label's stack
		/// through the push functor, which must be set beforehand.
		/// </summary>
		public void PushContext1(string labelNamespace, string label, IMessageContext context, IList<Pair<string, object>> namedArgs)
		{
			pushContextFunctor.Invoke(labelNamespace, label, context, namedArgs);
		}
		public void Info1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			CallCorrectFunctor(labelNamespace, label, namedArgs, infoFunctor, infoFunctor1);
		}
		public void Trace1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			CallCorrectFunctor(labelNamespace, label, namedArgs, traceFunctor, traceFunctor1);
		}
	}
}
