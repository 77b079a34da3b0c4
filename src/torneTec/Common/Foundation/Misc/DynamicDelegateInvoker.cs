/*
 * Fires delegates and events asynchronously by splitting them into their invocation lists and
 * calling BeginInvoke on each single-target entry, because BeginInvoke rejects multicast
 * delegates. For arbitrary delegate types, DelegateWrapper<T> builds IL invokers once per type;
 * event handlers use their typed BeginInvoke. Each call's state array carries the delegate and,
 * when given, an exception handler, which the completion callbacks unpack and pass to EndInvoker.
 * InvokeEvent is the synchronous counterpart.
 */
using System;
using System.Reflection;
using System.Reflection.Emit;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.Misc
{
	public static partial class DynamicDelegateInvoker
	{
		/// <summary>
		/// Entries that are not TDelegate are skipped, and a null or non-delegate del runs nothing;
		/// the one-slot state array tells the callback that no handler was given.
		/// </summary>
		public static void BeginInvoke<TDelegate>(TDelegate del, params object[] args)
		where TDelegate:class
		{
			Delegate deleg = del as Delegate;
			if (deleg != null)
				foreach (Delegate d in deleg.GetInvocationList())
				{
					TDelegate nextDel = d as TDelegate;
					if (nextDel != null)
						DelegateWrapper<TDelegate>.Instance.BeginInvoke(nextDel, args, new AsyncCallback(AsyncCallCompleted<TDelegate, Exception>), new object[] { d });
				}
		}

		/// <summary>
		/// Like the overload above, but expHandler travels in the second state slot, and the
		/// callback is closed over TException, which it hands on to EndInvoker.
		/// </summary>
		public static void BeginInvoke<TDelegate, TException>(TDelegate del, VoidFunctor<InvokeExceptionInfo<TDelegate>> expHandler, params object[] args)
			where TDelegate : class
			where TException : Exception
		{
			Delegate deleg = del as Delegate;
			if (deleg != null)
				foreach (Delegate d in deleg.GetInvocationList())
				{
					TDelegate nextDel = d as TDelegate;
					if (nextDel != null)
						DelegateWrapper<TDelegate>.Instance.BeginInvoke(nextDel, args, new AsyncCallback(AsyncCallCompleted<TDelegate, TException >), new object[] { d, expHandler });
				}
		}

		public static void BeginInvokeEvent<TEventArgs>(EventHandler<TEventArgs> eventHandler, object sender, TEventArgs evtArgs) where TEventArgs : EventArgs
		{
			if (eventHandler != null)
				foreach (EventHandler<TEventArgs> nextHandler in eventHandler.GetInvocationList())
					nextHandler.BeginInvoke(sender, evtArgs, new AsyncCallback(AsyncEventCallCompleted<TEventArgs, Exception>), new object[] { nextHandler });
		}

		public static void BeginInvokeEvent<TEventArgs, TException>(EventHandler<TEventArgs> eventHandler, object sender, TEventArgs evtArgs, VoidFunctor<InvokeExceptionInfo<EventHandler<TEventArgs>>> expHandler)
			where TEventArgs : EventArgs
			where TException : Exception
		{
			if (eventHandler != null)
				foreach (EventHandler<TEventArgs> nextHandler in eventHandler.GetInvocationList())
					nextHandler.BeginInvoke(sender, evtArgs, new AsyncCallback(AsyncEventCallCompleted<TEventArgs, TException>), new object[] { nextHandler, expHandler });
		}

		/// <summary>
		/// Handlers run in invocation-list order on the calling thread; an exception from one
		/// propagates and stops the rest.
		/// </summary>
		public static void InvokeEvent<TEventArgs>(EventHandler<TEventArgs> eventHandler, object sender, TEventArgs evtArgs) where TEventArgs : EventArgs
		{
			if (eventHandler != null)
				foreach (Delegate d in eventHandler.GetInvocationList())
				{
					EventHandler<TEventArgs> nextHandler = d as EventHandler<TEventArgs>;
					if (nextHandler != null)
						nextHandler.Invoke(sender, evtArgs);
				}
		}

		#region private helper

		/// <summary>
		/// Caches three invokers of the shape (target, object[] args) to object for T's
		/// BeginInvoke, EndInvoke and Invoke, built once per closed type when Instance is
		/// initialized.
		/// </summary>
		private class DelegateWrapper<T>
		{
			private delegate object DelegateInvokeHandler(object target, object[] parameters);

			private DelegateWrapper()
			{
				beginInvoke = CreateDelegate(typeof(T).GetMethod("BeginInvoke"));
				endInvoke = CreateDelegate(typeof(T).GetMethod("EndInvoke"));
				invoke = CreateDelegate(typeof(T).GetMethod("Invoke"));
			}

			private DelegateInvokeHandler beginInvoke;
			private DelegateInvokeHandler endInvoke;
			private DelegateInvokeHandler invoke;

			public static readonly DelegateWrapper<T> Instance = new DelegateWrapper<T>();

			/// <summary>
			/// BeginInvoke takes the normal parameters followed by a callback and a state object:
			/// for a one-parameter delegate, args [5] becomes [5, callback, state], three slots for
			/// three parameters.
			/// </summary>
			public void BeginInvoke(T del, object[] args, AsyncCallback asyncCallback, object @object)
			{
				object[] ext_param = new object[args.Length + 2];
				Array.Copy(args, ext_param, args.Length);

				ext_param[ext_param.Length - 2] = asyncCallback;
				ext_param[ext_param.Length - 1] = @object;

				beginInvoke(del, ext_param);
			}
			public void EndInvoke(T del, IAsyncResult asyncResult)
			{
				endInvoke(del, new object[] { asyncResult });
			}
			public object Invoke(T del, object[] args)
			{
				return invoke(del, args);
			}

			/// <summary>
			/// Emits a method that checks the array length, unpacks each element into a typed
			/// local, calls methodInfo on the target, converts the result to object and copies
			/// by-ref locals back into the array.
			/// </summary>
			private static DelegateInvokeHandler CreateDelegate(MethodInfo methodInfo)
			{
				DynamicMethod dynamicMethod = new DynamicMethod(methodInfo.Name + "Wrapper", typeof(object), new Type[] { typeof(object), typeof(object[]) }, typeof(DelegateWrapper<T>), true);
				ILGenerator il = dynamicMethod.GetILGenerator();
				Label argsOK = il.DefineLabel();
				ParameterInfo[] parameters = methodInfo.GetParameters();
				int paramCount = parameters.Length;
				il.Emit(OpCodes.Ldarg_1);
				il.Emit(OpCodes.Ldlen);
				il.Emit(OpCodes.Conv_I4);
				EmitFastInt(il, paramCount);
				// A length mismatch throws ArgumentException before any element is read, which
				// keeps the Ldelem_Ref loads below in range.
				il.Emit(OpCodes.Beq_S, argsOK);
				il.Emit(OpCodes.Ldstr, "Insufficient number of arguments");
				il.Emit(OpCodes.Newobj, typeof(ArgumentException).GetConstructor(new Type[] { typeof(string) }));
				il.Emit(OpCodes.Throw);

				il.MarkLabel(argsOK);

				Type[] paramTypes = new Type[parameters.Length];

				for (int i = 0; i < paramTypes.Length; i++)
				{
					// By-ref parameters get locals of their element type, so the call can pass
					// those locals' addresses.
					if (parameters[i].ParameterType.IsByRef)
						paramTypes[i] = parameters[i].ParameterType.GetElementType();
					else
						paramTypes[i] = parameters[i].ParameterType;
				}

				LocalBuilder[] locals = new LocalBuilder[paramTypes.Length];

				for (int i = 0; i < paramTypes.Length; i++)
				{
					locals[i] = il.DeclareLocal(paramTypes[i], true);
				}

				for (int i = 0; i < paramTypes.Length; i++)
				{
					il.Emit(OpCodes.Ldarg_1);
					EmitFastInt(il, i);
					il.Emit(OpCodes.Ldelem_Ref);
					Type paramType = paramTypes[i];

					// A null element for a value-type parameter makes Unbox_Any throw; reference
					// types are only cast and may stay null.
					if (paramType.IsValueType)
						il.Emit(OpCodes.Unbox_Any, paramType);
					else
						il.Emit(OpCodes.Castclass, paramType);

					il.Emit(OpCodes.Stloc, locals[i]);
				}
				il.Emit(OpCodes.Ldarg_0);
				for (int i = 0; i < paramTypes.Length; i++)
				{
					if (parameters[i].ParameterType.IsByRef)
						il.Emit(OpCodes.Ldloca_S, locals[i]);
					else
						il.Emit(OpCodes.Ldloc, locals[i]);
				}

				il.EmitCall(OpCodes.Call, methodInfo, null);

				Type returnType = methodInfo.ReturnType;

				// A void method pushes null so that an object is still returned; value-type
				// results are boxed.
				if (returnType == typeof(void))
					il.Emit(OpCodes.Ldnull);
				else if (returnType.IsValueType)
					il.Emit(OpCodes.Box, returnType);

				// The result stays on the stack beneath this write-back, since each Stelem_Ref
				// consumes its own array, index and value, so Ret still returns it while callers
				// see out and ref values in their array.
				for (int i = 0; i < paramTypes.Length; i++)
				{
					if (parameters[i].ParameterType.IsByRef)
					{
						il.Emit(OpCodes.Ldarg_1);
						EmitFastInt(il, i);
						il.Emit(OpCodes.Ldloc, locals[i]);
						if (locals[i].LocalType.IsValueType)
							il.Emit(OpCodes.Box, locals[i].LocalType);
						il.Emit(OpCodes.Stelem_Ref);
					}
				}

				il.Emit(OpCodes.Ret);

				DelegateInvokeHandler invoker = (DelegateInvokeHandler)dynamicMethod.CreateDelegate(typeof(DelegateInvokeHandler));
				return invoker;
			}

			/// <summary>
			/// Picks the shortest constant load: 3 gives Ldc_I4_3, 100 the one-byte Ldc_I4_S and
			/// 200 the four-byte Ldc_I4.
			/// </summary>
			private static void EmitFastInt(ILGenerator ilGenerator, int value)
			{
				switch (value)
				{
					case -1:
						ilGenerator.Emit(OpCodes.Ldc_I4_M1);
						return;
					case 0:
						ilGenerator.Emit(OpCodes.Ldc_I4_0);
						return;
					case 1:
						ilGenerator.Emit(OpCodes.Ldc_I4_1);
						return;
					case 2:
						ilGenerator.Emit(OpCodes.Ldc_I4_2);
						return;
					case 3:
						ilGenerator.Emit(OpCodes.Ldc_I4_3);
						return;
					case 4:
						ilGenerator.Emit(OpCodes.Ldc_I4_4);
						return;
					case 5:
						ilGenerator.Emit(OpCodes.Ldc_I4_5);
						return;
					case 6:
						ilGenerator.Emit(OpCodes.Ldc_I4_6);
						return;
					case 7:
						ilGenerator.Emit(OpCodes.Ldc_I4_7);
						return;
					case 8:
						ilGenerator.Emit(OpCodes.Ldc_I4_8);
						return;
				}

				if (value > -129 && value < 128)
					ilGenerator.Emit(OpCodes.Ldc_I4_S, (sbyte)value);
				else
					ilGenerator.Emit(OpCodes.Ldc_I4, value);
			}
		}

		/// <summary>
		/// EndInvoke goes through the IL-built wrapper because TDelegate is only known to be a
		/// class; a second state slot means a handler was passed, though it may still be null.
		/// </summary>
		private static void AsyncCallCompleted<TDelegate, TException>(IAsyncResult asyncResult)
			where TDelegate : class
			where TException : Exception
		{
			object[] asyncState = asyncResult.AsyncState as object[];
			TDelegate del = asyncState[0] as TDelegate;
			VoidFunctor<InvokeExceptionInfo<TDelegate>> expHandler = null;
			if (asyncState.Length == 2)
			{
				expHandler = asyncState[1] as VoidFunctor<InvokeExceptionInfo<TDelegate>>;
			}
			if (del != null)
			{
				EndInvoker<TDelegate, TException>(del, asyncRes => DelegateWrapper<TDelegate>.Instance.EndInvoke(del, asyncRes), asyncResult, expHandler);
			}
		}

		private static void AsyncEventCallCompleted<TEventArgs, TException>(IAsyncResult asyncResult)
			where TEventArgs : EventArgs
			where TException : Exception
		{
			object[] asyncState = asyncResult.AsyncState as object[];
			EventHandler<TEventArgs> handler = asyncState[0] as EventHandler<TEventArgs>;
			VoidFunctor<InvokeExceptionInfo<EventHandler<TEventArgs>>> expHandler = null;
			if (asyncState.Length == 2)
			{
				expHandler = asyncState[1] as VoidFunctor<InvokeExceptionInfo<EventHandler<TEventArgs>>>;
			}
			if (handler != null)
				EndInvoker<EventHandler<TEventArgs>, TException>(handler, handler.EndInvoke, asyncResult, expHandler);
		}

		#endregion
	}

	/// <summary>
	/// Pairs the single delegate whose call failed with its exception; this is what the optional
	/// exception handlers receive.
	/// </summary>
	public class InvokeExceptionInfo<TDelegate>
	{
		public InvokeExceptionInfo(TDelegate source, Exception ex)
		{
			this.source = source;
			this.exception = ex;
		}

		private readonly TDelegate source;
		private readonly Exception exception;

		public TDelegate Source
		{
			get { return source; }
		}

		public Exception Exception
		{
			get { return exception; }
		}
	}
}
