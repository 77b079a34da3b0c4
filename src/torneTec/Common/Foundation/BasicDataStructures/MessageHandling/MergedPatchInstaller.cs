#region DataStructures/Information/MessageHandling/SimpleNamespacedMessageHandling/SimpleNamespacedMessageHandling.cs
namespace torneTec.Common.Foundation.BasicDataStructures.MessageHandling
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.FundamentalTypes;

	public class SimpleNamespacedMessageHandling
	{
		/// <summary>
		/// Each message kind has two handler slots, one with a context argument and one without.
		/// The setters keep at most one of the pair non-null.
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

		private IMessageContext GetCurrentContext(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			return peekContextFunctor.Invoke(labelNamespace, label, namedArgs);
		}

		/// <summary>
		/// The handler without a context takes precedence. The context is peeked only when the
		/// context-taking handler is used, which requires a peek functor. If neither handler is
		/// set, the message is silently dropped.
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
			// This routes all factory-created message handling through this instance, so functors
			// set later still take effect for handlers already created.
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

		public IMessageContext PeekContext1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			return GetCurrentContext(labelNamespace, label, namedArgs);
		}

		public void PopContext1(string labelNamespace, string label, IList<Pair<string, object>> namedArgs)
		{
			// Pop and push have no fallback; calling them before their functor is set throws.
			popContextFunctor.Invoke(labelNamespace, label, namedArgs);
		}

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
#endregion

#region DataStructures/Set/Basic/SimpleSetType.cs
namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;
	using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
	using System.Text;

	public class SimpleSetType : SimpleType
	{
		private IType m_ElementType;
		private bool m_IsOrderDependent;
		private bool m_SupportsMultipleOccurrences;
		private Functor<object, object, bool> m_IsInSetFunctor;
		private Functor<object, IList, object> m_AddElemsFunctor;
		private Functor<object, IList, object> m_RemoveElemsFunctor;
		private Functor<object, IEnumerable<object>> m_ElemsFunctor;

		private FunctorR<object, IList, bool> m_CreateFunctor;
		private Functor<object, IList, IList, object> m_AddRemoveElemsFunctor;

		public static SimpleSetType Create1(IType elemType)
		{
			Functor<object, Set<object>> convertFunctor = null;
			// convertFunctor is still null while the delegates are built and is assigned near the
			// end of Create1; the lambdas capture the variable, so they see the converter only
			// when invoked after Create1 returns.
			SimpleSetType s = new SimpleSetType(elemType, 
				delegate(object v, object elem) // is in Functor
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return false;
					}
					return set.IsIn(elem);
				},
				delegate(object v, IList elems)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						// A value that cannot be converted is returned unchanged rather than
						// treated as an error.
						return v;
					}
					// Adds are grouped in one transaction so listeners see a single change. The
					// converted set may be the very object passed in, so the caller's value is
					// modified in place and also returned.
					set.BeginTransaction(false);
					foreach (object elem in elems)
					{
						set.Add(elem);
					}
					set.EndTransaction();
					return set;
				},
				delegate(object v, IList elems)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return v;
					}
					set.BeginTransaction(false);
					foreach (object elem in elems)
					{
						set.Remove(elem);
					}
					set.EndTransaction();
					return set;
				},
				delegate (object v)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						// A non-set value enumerates as empty, so formatting it gives an empty
						// string rather than failing.
						return (IEnumerable<object>) new EmptyEnumerable<object>();
					}
					return set;
				});

			s.SetSetTypeIsOrderDependent(false);
			s.SetSetTypeSupportsMultipleOccurrences(false);

			s.IsValueFunctor = delegate(object v)
				{
					Set<object> set = convertFunctor(v);
					if (set == null)
					{
						return false;
					}
					return true;
				};

			s.StringToValueFunctor = s.GetDefaultStringToValue(
				delegate()
				{
					return new Set<object>();
				},
				delegate(object set, object v)
				{
					Set<object> theSet = (Set<object>)set;
					theSet.Add(v);
				},
				new string[] { "," });

			s.ValueToStringFunctor = s.GetDefaultValueToString(", ");

			// This must come after the functors above exist: the converter calls StringToValue,
			// which depends on the StringToValueFunctor set earlier, so a value that is not
			// already a Set<object> is parsed from its text.
			convertFunctor = s.GetDefaultConverter<Set<object>>();

			return s;
		}

		public FunctorR<object, IList, bool> CreateFunctor
		{
			get { return m_CreateFunctor; }
			set { m_CreateFunctor = value; }
		}

		public Functor<object, IList, IList, object> AddRemoveElemsFunctor
		{
			get { return m_AddRemoveElemsFunctor; }
			set { m_AddRemoveElemsFunctor = value; }
		}

		public void SetSetTypeIsOrderDependent(bool b)
		{
			m_IsOrderDependent = b;
		}

		public void SetSetTypeSupportsMultipleOccurrences(bool b)
		{
			m_SupportsMultipleOccurrences = b;
		}

		public SimpleSetType() : this(null, null, null, null, null)
		{
		}

		public SimpleSetType(IType elemType
			, Functor<object, object, bool> inSetFunctor
			, Functor<object, IList, object> addFunctor
			, Functor<object, IList, object> removeFunctor
			, Functor<object, IEnumerable<object>> elemsFunctor)
		{
			m_ElementType = elemType;
			m_IsInSetFunctor = inSetFunctor;
			m_AddElemsFunctor = addFunctor;
			m_RemoveElemsFunctor = removeFunctor;
			m_ElemsFunctor = elemsFunctor;
		}
		public override bool IsSetType
		{
			get { return true; }
		}

		public override IType SetTypeElementType
		{
			get { return m_ElementType; }
		}

		public override bool SetTypeElementIsInSet(object v, object elem)
		{
			return m_IsInSetFunctor(v, elem);
		}

		public override object SetTypeAddElements(object v, IList elems)
		{
			// When no add functor is set, the call is routed through the combined add/remove with
			// a null remove list. That path must not call back into SetTypeAddElements, or it
			// would recurse.
			Functor<object, IList, object> addFunctor = m_AddElemsFunctor;
			if (addFunctor == null)
			{
				return SetTypeAddRemoveElements(v, elems, null);
			}
			return m_AddElemsFunctor(v, elems);
		}

		public override object SetTypeRemoveElements(object v, IList elems)
		{
			Functor<object, IList, object> removeFunctor = m_RemoveElemsFunctor;
			if (removeFunctor == null)
			{
				return SetTypeAddRemoveElements(v, null, elems);
			}
			return m_RemoveElemsFunctor(v, elems);
		}

		public override IEnumerable<object> SetTypeElements(object v)
		{
			return m_ElemsFunctor(v);
		}

		/// <summary>
		/// The order of precedence is: the combined functor, then remove followed by add using the
		/// separate functors, then the base implementation. Removing first means an element that is
		/// both removed and added ends up present.
		/// </summary>
		public override object SetTypeAddRemoveElements(object v, IList addElems, IList removeElems)
		{
			Functor<object, IList, IList, object> f = this.AddRemoveElemsFunctor;
			if (f == null)
			{
				if (m_AddElemsFunctor != null && m_RemoveElemsFunctor != null)
				{
					return m_AddElemsFunctor(m_RemoveElemsFunctor(v, removeElems), addElems);
				}
				return base.SetTypeAddRemoveElements(v, addElems, removeElems);
			}
			return f(v, addElems, removeElems);
		}

		public override bool SetTypeCreate(ref object v, IList elems)
		{
			// Without a create functor, creation reports failure and leaves v untouched.
			FunctorR<object, IList, bool> f = this.CreateFunctor;
			if (f == null)
			{
				return false;
			}
			return f(ref v, elems);
		}

		public Functor<string, object> GetDefaultStringToValue(Functor<object> creator, VoidFunctor<object, object> adder, params string[] separators)
		{
			return delegate(string s)
				{
					// The element type is required here; with no element type set, parsing throws,
					// whereas formatting falls back to ToString.
					IType et = this.SetTypeElementType;
					
					// this may be not efficient, but for complicated things ok
					object result = creator();
					// An empty string is an empty set. Otherwise Split keeps empty entries, so a
					// trailing comma yields an empty element that is still passed to the element
					// type's StringToValue. For example, "a, b," produces three elements: "a", "b" and "".
					if (s.Length == 0)
					{
						return result;
					}
					string[] elems = s.Split(separators, StringSplitOptions.None);
					foreach (string elem in elems)
					{
						object elemValue = et.StringToValue(elem.Trim());
						adder(result, elemValue);
					}
					return result;
				};
		}
		

		public Functor<object, string> GetDefaultValueToString(string separator)
		{
			return delegate(object v)
				{
					// Values that FromArbitraryValue rejects are shown with a fixed marker text
					// instead of throwing.
					if (!FromArbitraryValue(ref v))
					{
						return "Not a value";
					}
					IType et = this.SetTypeElementType;
					Functor<object, string> elemToStringFunctor;
					if (et != null)
					{
						elemToStringFunctor = et.ValueToString;
					}
					else
					{
						elemToStringFunctor = delegate(object v1)
							{
								return (v1 != null) ? v1.ToString() : "NULL";
							};
					}
					StringBuilder sb = new StringBuilder();
					bool first = true;
					foreach (object item in this.SetTypeElements(v))
					{
						if (first)
						{
							first = false;
						}
						else
						{
							sb.Append(separator);
						}
						sb.Append(elemToStringFunctor(item));
					}
					return sb.ToString();
				};
		}

		public Functor<object, T> GetDefaultConverter<T>() where T : class
		{
			return Convert<T>;
		}

		/// <summary>
		/// A null value gives null, a value already of type T is returned as is, and anything else
		/// is round-tripped through its text form. If parsing yields no T, the result is null,
		/// which the set delegates treat as "not a set".
		/// </summary>
		private T Convert<T>(object v) where T : class
		{
			if (v == null)
			{
				return null;
			}
			T tVal = v as T;
			if (tVal != null)
			{
				return tVal;
			}
			return StringToValue(v.ToString()) as T;
		}
	}
}
#endregion

#region DataStructures/Forest/Advanced/DispatchForest.cs
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;
	using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

	public partial class DispatchForest<T> : BasicForest<T>
	{
		private Set<IForest<T>> m_DispatchedForests = new Set<IForest<T>>();

		private Functor<T, IForest<T>> m_Dispatcher;

		public DispatchForest(Functor<T, IForest<T>> dispatcher)
		{
			m_Dispatcher = dispatcher;
		}

		/// <summary>
		/// Each node is delegated to the forest its dispatcher picks; a null forest means the node
		/// has no children. Forests that are used get registered so that their change events reach
		/// this forest.
		/// </summary>
		public override IEnumerable<T> Children(T t)
		{
			IForest<T> f = m_Dispatcher(t);
			if (f == null)
			{
				return new EmptyEnumerable<T>();
			}
			RegisterWithForest(f);
			return f.Children(t);
		}

		public override bool IsLeaf(T t)
		{
			IForest<T> f = m_Dispatcher(t);
			if (f == null)
			{
				return true;
			}
			RegisterWithForest(f);
			return f.IsLeaf(t);
		}

		/// <summary>
		/// Registered forests are released before the event is forwarded, so the next query
		/// re-registers only the forests that are still in use.
		/// </summary>
		public override void RaiseEvent(object sender, EventArgs e)
		{
			ReleaseForests();
			base.RaiseEvent(sender, e);
		}

		public override void Dispose()
		{
			ReleaseForests();
			base.Dispose();
		}
	}
}
#endregion

#region DataStructures/Forest/Advanced/CacheForest.cs
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
	using System;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;
	using torneTec.Common.Foundation.BasicDataStructures.Containers;

	public class CacheForest<T> : BasicForest<T>
	{
		private long m_TimeStamp;
		/// <summary>
		/// The forest the nodes are taken from
		/// </summary>
		private IForest<T> m_Cached;
		private List<T> m_TopNodes;
		private ExtendedDictionary<T, List<T>> m_Children;

		public IForest<T> Cached
		{
			get
			{
				return m_Cached;
			}
		}

		public CacheForest(IForest<T> cached)
			: this(cached, null)
		{
		}

		public CacheForest(IForest<T> cached, IEqualityComparer<T> eC)
		{
			m_Cached = cached;
			m_Children = new ExtendedDictionary<T, List<T>>(eC);
			// While someone listens, the changes of the cached forest clear the cache and are
			// passed on. Connecting or disconnecting clears it too, as it could have gone stale
			// while nobody was listening for changes.
			this.ChangedWrapper.ConnectFunctor = delegate { this.EventHandler(null, null); m_Cached.Changed += EventHandler; };
			this.ChangedWrapper.UnConnectFunctor = delegate { m_Cached.Changed -= EventHandler; this.EventHandler(null, null); };
		}

		public override IEnumerable<T> TopNodes
		{
	
			get
			{
				// The top nodes are read into a local first, so that a concurrent clear cannot
				// null the cache between the check and the return.
				IEnumerable<T> tn = m_TopNodes;
				if (tn != null)
				{
					return tn;
				}
				tn = Cached.TopNodes;
				List<T> tnl = new List<T>(tn);
				
				m_TopNodes = tnl;
				return tnl;
			}
		}

		public override IEnumerable<T> Children(T t)
		{
			
			lock (m_Children)
			{
				if (m_Children.ContainsKey(t))
				{
					return m_Children[t];
				}
			}
			// The source forest is queried outside the lock. Two threads may fill the same key at
			// once; the later one wins, and both results come from the same source.
			IEnumerable<T> tn = Cached.Children(t);
			List<T> tnl = new List<T>(tn);
			 
			lock (m_Children)
			{
				m_Children[t] = tnl;
			}
			return tnl;
		}

		public override IEnumerable<bool> IsLeaf(IEnumerable<T> eN)
		{
			IEnumerable<IEnumerable<T>> eEN = Children(eN);
			List<bool> result = new List<bool>();
			foreach (IEnumerable<T> eN1 in eEN)
			{
				IEnumerator<T> s1 = eN1.GetEnumerator();
				// A node counts as a leaf when its cached child list is empty, so the source
				// forest's IsLeaf is never consulted.
				result.Add(!s1.MoveNext());
			}
			return result;
		}

		private void EventHandler(IForest<T> f, ForestChangedEventArgs<T> eA)
		{
			// The caches are cleared before listeners are notified, so handlers that query this
			// forest see fresh data.
			m_TopNodes = null;
			lock (m_Children)
			{
				m_TimeStamp++;
				m_Children.Clear();
			}
			RaiseEvent(eA);
		}
	} 
}
#endregion

#region DataStructures/Enumerable/SignalChainEnumerable.cs
namespace torneTec.Common.Foundation.BasicDataStructures.Enumerable
{
	using System;
	using System.Collections;
	using torneTec.Common.Foundation.BasicDataStructures.Misc;
	using System.Collections.Generic;
	using torneTec.Common.Foundation.BasicDataStructureInterfaces;

	/// <summary>
	/// An enumerable for a signal chain.
	/// PreCond: The forest provided must be ensured to not change while enumerating
	/// TopNodes and Children must be wellfounded 
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class SignalChainEnumerable<T> : DisposableBase, IEnumerable<T>
	{
		private ISignalChain<T> m_SignalChain;
		private bool m_LeftHierarchy;
		private bool m_RightHierarchy;

		public SignalChainEnumerable(ISignalChain<T> sC)
			: this(sC, true, true)
		{
		}

		public SignalChainEnumerable(ISignalChain<T> sC, bool leftHier, bool rightHier)
		{
			m_SignalChain = sC;
			m_LeftHierarchy = leftHier;
			m_RightHierarchy = rightHier;
		}

		/// <summary>
		/// The order is column by column, and within a column block by block. Each block is
		/// followed by its left pins, then its right pins, with each pin followed directly by its
		/// connections. A connection between two pins is therefore yielded once from each end.
		/// </summary>
		public IEnumerator<T> GetEnumerator()
		{
			int n = m_SignalChain.NumberOfColumns;
			for (int i = 0; i < n; i++)
			{
				IEnumerable<T> blocks = m_SignalChain.BlocksOfColumn(i);
				foreach (T block in blocks)
				{
					yield return block;
					if (m_LeftHierarchy)
					{
						IForest<T> pinForest = m_SignalChain.LeftPinsOfBlock(block);
						IEnumerable<T> pins = new ForestDepthFirstEnumerable<T>(pinForest);
						foreach (T p in pins)
						{
							yield return p;
							IEnumerable<T> cncts = m_SignalChain.ConnectionsOfPin(p);
							foreach (T cnct in cncts)
							{
								yield return cnct;
							}
						}
					}
					if (m_RightHierarchy)
					{
						IForest<T> pinForest = m_SignalChain.RightPinsOfBlock(block);
						IEnumerable<T> pins = new ForestDepthFirstEnumerable<T>(pinForest);
						foreach (T p in pins)
						{
							yield return p;
							IEnumerable<T> cncts = m_SignalChain.ConnectionsOfPin(p);
							foreach (T cnct in cncts)
							{
								yield return cnct;
							}
						}
					}
				}
			}
		}


		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Dropping the chain after disposal means enumerating afterwards throws rather than
		/// yielding stale data.
		/// </summary>
		public override void Dispose()
		{
			base.Dispose();
			m_SignalChain = null;
		}
	}
}



#endregion
