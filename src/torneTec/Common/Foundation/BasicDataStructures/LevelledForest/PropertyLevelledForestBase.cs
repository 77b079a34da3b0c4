using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;

namespace torneTec.Common.Foundation.BasicDataStructures.LevelledForest {
	/// <summary>
	/// Base class to provide a levelled forest based upon a set of properties
	/// and an object container (the object pool).
	/// The default value of a property is its value (conversion to type T via casting)
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public abstract partial class PropertyLevelledForestBase<T, R> : BasicLevelledForest<T> {
		List<IProperty<T, R>> m_Properties;
		IReadSet<T> m_ReadSet;
		List<VoidFunctor<object, PropertyChangedEventArgs<T,R>>> m_PropertyEventHandler;

		/// <summary>
		/// The Default converter is a simple cast to T
		/// </summary>
		/// <param name="r"></param>
		public T ConvertDefault(R r) {
			// Boxing first lets any R be cast to T; a mismatch throws InvalidCastException at
			// conversion time.
			return (T)(object)r;
		}

		/// <summary>
		/// A function that returns the value for one of the properties supplied
		/// (default: simple conversion of value of property)
		/// </summary>
		Functor<R, T> m_Converter;

		/// <summary>
		/// Constructor initializing the property list and the default converter
		/// </summary>
		public PropertyLevelledForestBase() {
			m_Properties = new List<IProperty<T, R>>();
			m_PropertyEventHandler = new List<VoidFunctor<object, PropertyChangedEventArgs<T, R>>>();
			DisposeEvent += PropertyLevelledForestBaseDisposeEvent;
			// Going through the setter installs ConvertDefault and calls InvalidateCache, so
			// derived classes must cope with ReadSetChanged running during base construction.
			Converter = null;
		}
		public Functor<R, T> Converter {
			get {
				return m_Converter;
			}
			set {
				// Null restores the default cast so the converter is never null.
				if(value == null) {
					value = ConvertDefault;
				}
				m_Converter = value;
				// Any converter change can alter every node, so the whole cache is dropped through
				// ReadSetChanged with null arguments.
				InvalidateCache();
			}
		}

		protected List<IProperty<T, R>> PropertyList {
			get {
				return m_Properties;
			}
		}

		/// <summary>
		/// Adds the property of the next level; its changes are passed on for that level.
		/// </summary>
		public void AddProperty(IProperty<T, R> prop) {
			int level = m_Properties.Count;
			VoidFunctor<object, PropertyChangedEventArgs<T, R>> handler = (t, eA) => PropertyChanged(t, eA, level);
			DisposableBase.IncrementRefCounter(prop);
			m_Properties.Add(prop);
			m_PropertyEventHandler.Add(handler);
			prop.Changed += handler;
			InvalidateCache();
		}

		/// <summary>
		/// Null arguments to ReadSetChanged mean that anything may have changed.
		/// </summary>
		protected virtual void InvalidateCache() {
			ReadSetChanged(null, null);
		}

		/// <summary>
		/// As this implementation does not provide writable read sets, the event never has to be raised.
		/// WARNING: CHANGE: The parameter (node) may be null to indicate "change anything"!
		/// </summary>
		/// <param name="u"></param>
		/// <param name="t"></param>
		protected abstract void ReadSetChanged(IReadSet<T> u, ReadSetChangedEventArgs<T> t);

		public IReadSet<T> ObjectPool {
			get {
				return m_ReadSet;
			}
			set {
				if (m_ReadSet != null)
					m_ReadSet.Changed -= ReadSetChanged;
				DisposableBase.ReplaceAndReferenceCount(ref m_ReadSet, value);
				if (m_ReadSet != null)
					m_ReadSet.Changed += ReadSetChanged;
				InvalidateCache();
			}
		}

		// Hook to allow derived classes to overwrite GetTopNodes to provide
		// a corresponding overwite for property TopNodes as well, as this key is overwritten by the base class
		// do not change this!!
		protected virtual IEnumerable<T> GetTopNodes() {
			return new EmptyEnumerable<T>();
		}

		/// <summary>
		/// React on changes of the properties: There is one eventhandler object for each level
		/// </summary>
		/// <param name="level"></param>
		/// <param name="t"></param>
		/// <param name="eA"></param>
		protected abstract void PropertyChanged(object t, PropertyChangedEventArgs<T, R> eA, int level);

		/// <summary>
		/// Get the set of children of t at level Level (method for FiniteForestInterface)
		/// DO NOT CHANGE THIS
		/// </summary>
		/// <param name="level"></param>
		/// <param name="t"></param>
		/// <returns></returns>
		public override IEnumerable<T> Children(int level, T t) {
			return new EmptyEnumerable<T>();
		}

		/// <summary>
		/// Overrides base class property
		/// DO NOT CHANGE THIS
		/// </summary>
		public override IEnumerable<T> TopNodes {
			get {
				return GetTopNodes();
			}
			// TopNodes is read-only here; derived classes supply nodes by overriding GetTopNodes.
			set {
				throw new ArgumentException();
			}
		}
	}
}
