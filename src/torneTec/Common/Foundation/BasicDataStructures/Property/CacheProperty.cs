/*
 * Memoizes a property's getter per argument. Reads go through Apply, which returns a cached value
 * or computes it with CachedFunction and stores it. Null arguments are cached in separate fields.
 * Any Changed event from the wrapped Cached property clears the whole cache before this property
 * raises its own event.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
  using System;

  using torneTec.Common.Foundation.BasicDataStructureInterfaces;
  using torneTec.Common.Foundation.BasicDataStructures.Containers;
  using torneTec.Common.Foundation.BasicDataStructures.Function;
  using torneTec.Common.Foundation.BasicDataStructures.Misc;

  public class CacheProperty<T, R> : SimpleProperty<T, R>
  {
    private IProperty<T, R> Create(IProperty<T, R> prop)
    {
      return new CacheProperty<T, R>(prop);
    }

    private IProperty<T, R> Create(IFunction<T, R> f)
    {
      SimpleProperty<T, R> sP = new SimpleProperty<T, R>();
      sP.GetterFunction = f;
      return Create(sP);
    }

    private IProperty<T, R> Create(Functor<T, R> f)
    {
      SimpleProperty<T, R> sP = new SimpleProperty<T, R>();
      sP.SetGetterFunction(f);
      return Create(sP);
    }

    /// <summary>
    /// Builds a recursive cached property over forest f. Leaves use leafProp's getter, taken before
    /// wrapping; other nodes use combineFunctor, which receives the cache's own getter, so values
    /// it looks up are cached too. Example: reading node n with leaf children a and b misses and
    /// calls combineFunctor(n, gF), and reading a and b through gF stores them as well.
    /// </summary>
    public static IProperty<T, R> CreateInheritProperty(IForest<T> f, IProperty<T, R> leafProp, Functor<T, IFunction<T, R>, R> combineFunctor, IForest<T> parents)
    {
      IFunction<T, R> pF = leafProp.GetterFunction;
      CacheProperty<T, R> cP = new CacheProperty<T, R>(leafProp);
      IFunction<T, R> gF = cP.GetterFunction;
      Functor<T, R> fct = delegate(T t)
      {
        if (f.IsLeaf(t))
        {
          return pF.Apply(t);
        }
        else
        {
          return combineFunctor(t, gF);
        }
      };
      // This replaces the getter the constructor took from leafProp; leafProp's changes still
      // clear the cache because the subscription stays.
      cP.SetCachedFunction(fct);
      cP.Parents = parents;
      return cP;
    }

    private bool InCache(T t, ref R r)
    {
      if (t == null)
      {
        // m_HasNullCached tells a cached null argument apart from an uncached one, since
        // m_NullCache may hold default(R) either way.
        r = m_NullCache;
        return m_HasNullCached;
      }
      lock (m_Cache)
      {
        if (!m_Cache.ContainsKey(t))
        {
          return false;
        }
        r = m_Cache[t];
        return true;
      }
    }

    private void InsertInCache(T t, R r)
    {
      if (t == null)
      {
        m_NullCache = r;
        m_HasNullCached = true;
        return;
      }
      lock (m_Cache)
      {
        m_Cache[t] = r;
      }
    }

    public IProperty<T, R> Cached
    {
      get { return m_Cached; }
      set
      {
        // The handler moves from the old property to the new one, so only the current property
        // clears the cache.
        if (m_Cached != null) m_Cached.Changed -= PropertyEventHandler;
        m_Cached = value;
        CachedFunction = value == null ? null : value.GetterFunction;
        if (m_Cached != null) m_Cached.Changed += PropertyEventHandler;
      }
    }

    public IFunction<T, R> CachedFunction
    {
      get { return m_CachedFunction; }
      // Entries already in the cache are kept when the function is replaced.
      set { DisposableBase.ReplaceAndReferenceCount(ref m_CachedFunction, value); }
    }

    public void SetCachedFunction(Functor<T, R> cachedFunctor)
    {
      CachedFunction = new SimpleFunction<T, R>(cachedFunctor);
    }

    /// <summary>
    /// Das ist das <see cref="IForest"/>, auf welchem <see cref="CacheProperty"/> operiert.
    /// </summary>
    public IForest<T> Parents
    {
      get
      {
        return m_Parents;
      }
      set
      {
        m_Parents = value;
      }
    }

    public CacheProperty() : base()
    {
      m_Cache = new ExtendedDictionary<T, R>();
      // Every read of this property goes through Apply and thus through the cache.
      SetGetterFunction(Apply);
    }

    public CacheProperty(IProperty<T, R> cached)
      : this()
    {
      Cached = cached;
    }

    private void PropertyEventHandler(Object prop, PropertyChangedEventArgs<T, R> eA)
    {
      PropertyChangedEventArgs<T, R> eANew = eA;
      // Parents hindert den Cache daran, das Event weiter zu reichen, weil ja Information über andere Funktorstellen steht dort aber
      // Wir brauchen auch kein Reichen, denn das Invalidieren der Parents sorgt dafür, dass der Cache gelöscht wird.
      if (Parents != null) eANew = null;
      // Event ist an irgendeiner Stelle im Cache entstanden, wir muessen den gesamten Cache löschen.
      lock (m_Cache)
      {
        m_HasNullCached = false;
        m_NullCache = default(R);
        lock (m_Cache)
        {
          m_Cache.Clear();
        }
      }

      // The event is raised after clearing, so handlers that read this property get freshly
      // computed values.
      RaiseEvent(eANew); 
    }

    /// <summary>
    /// CachedFunction must be set before the first miss; with the default constructor it is null
    /// and Apply throws.
    /// </summary>
    private R Apply(T t)
    {
      R v = default(R);
      if (!InCache(t, ref v))
      {
        v = m_CachedFunction.Apply(t);
        InsertInCache(t, v);
      }
      return v;
    }

    private IProperty<T, R> m_Cached;
    private IFunction<T, R> m_CachedFunction;
    private IForest<T> m_Parents;
    private ExtendedDictionary<T, R> m_Cache;
    private bool m_HasNullCached;
    private R m_NullCache;
  }
}
