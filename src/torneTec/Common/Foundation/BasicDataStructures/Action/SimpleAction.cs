using System;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using System.Diagnostics;

namespace torneTec.Common.Foundation.BasicDataStructures.Action
{
  /// <summary>
  /// A special action, often called operation (op) is some piece of code, which 
  /// has a name and may be launched via method DoOp.
  /// It gets a string, which is message closure appended as additional information,
  /// for the dynamic environment to which it is applied (adequately called dynEnv).
  /// A typical example of a message closure is a list of data points as a factor to
  /// be true in the corresponding dynamic environment, and false the rest.
  /// Then the corresponding first order predicate such as Control-Signal 
  /// A is forbidden to be generated.
  /// Every action had to get a problem description of the type IProblemDesc
  /// as a return value of the DoOp method.  This may be null, if the action 
  /// thinks, that he has not found something incorrect.
  /// An action may expose the functions OpMakesSenseFunctor and CanDoOpFunctor,
  /// which may serve as optimization, if a multi-action drives him to different 
  /// dynamic environments. It came into mind, because maybe some checks, which are
  /// actually not a part of the DoOp, can be performed alone and quickly. In this case,
  /// the system avoids to start the often timely DoOp methods, if the functions
  /// return false.
  /// </summary>
  public class SimpleAction
    : IAction
  {
    /// <summary>
    /// If the value of this optional static functor becomes set, it is able to check, 
    /// if action is generally eligible (as opposed to the following functor),
    /// which respects e.g. the actual state of the license.
    /// </summary>
    private static Functor<IAction, string, bool>
      s_LicenseInPrincipleAvailableFunctor;
    public static Functor<IAction, string, bool> LicenseInPrincipleAvailableFunctor
    {
      get
      {
        return s_LicenseInPrincipleAvailableFunctor;
      }
      set
      {
        s_LicenseInPrincipleAvailableFunctor = value;
      }
    }
    public static bool IsLicenseInPrincipleAvailable(IAction action, string dynEnv)
    {
      // A missing functor means no licence restriction, so every action counts as available in
      // principle.
      Functor<IAction, string, bool> f = SimpleAction.LicenseInPrincipleAvailableFunctor;
      if (f == null)
      {
        return true;
      }
      return f.Invoke(action, dynEnv);
    }
    /// <summary>
    /// If the value of this optional static functor becomes set, it is able to check, 
    /// if action is generally eligible (opposed to the previous functor),
    /// which respects e.g. the timed value of the license.
    /// </summary>
    private static Functor<IAction, string, bool>
      s_LicenseCurrentlyAvailableFunctor;
    public static Functor<IAction, string, bool> LicenseCurrentlyAvailableFunctor
    {
      get
      {
        return s_LicenseCurrentlyAvailableFunctor;
      }
      set
      {
        s_LicenseCurrentlyAvailableFunctor = value;
      }
    }

    public static bool IsLicenseCurrentlyAvailable(IAction action, string dynEnv)
    {
      // The in-principle check runs first; when it fails the current-availability functor is never
      // invoked.
      if (!SimpleAction.IsLicenseInPrincipleAvailable(action, dynEnv))
      {
        return false;
      }
      Functor<IAction, string, bool> f = SimpleAction.LicenseCurrentlyAvailableFunctor;
      if (f == null)
      {
        return true;
      }
      return f.Invoke(action, dynEnv);
    }
    /// <summary>
    /// If the value of this optional static functor becomes set,
    /// it is called by every SimpleAction after its DoOp has been executed.
    /// It just informs the callee, that DoOp has be executed 
    /// (irrespective of its return value) and with which durations.
    /// </summary>
    static readonly string ElapsedTimeName = "ElapsedTime";
    /// <summary>
    /// These names are the keys under which DoOp stores its timings, and the obsolete setter reads
    /// the elapsed entry by the same key.
    /// </summary>
    static readonly string UserTimeName = "UserTime";
    static readonly string PrivilegedTimeName = "PrivilegedTime";
    private static VoidFunctor<IAction, string, IFunction<string, TimeSpan>>
      s_DoOpExecutedFunctor;
    public static void SetDoOpExecutedFunctor(VoidFunctor<IAction, string, IFunction<string, TimeSpan>> f)
    {
      s_DoOpExecutedFunctor = f;
    }
    /// <summary>
    /// This setter adapts an observer that takes one elapsed TimeSpan to the dictionary-based
    /// observer; assigning null removes any installed observer.
    /// </summary>
    [Obsolete("Use SetDoOpExecutedFunctor()")]
    public static VoidFunctor<IAction, string, TimeSpan> DoOpExecutedFunctor
    {
      get
      {
        throw new Exception("Not implemented any more");
      }
      set
      {
        VoidFunctor<IAction, string, IFunction<string, TimeSpan>> f = null;
        if (value == null)
        {
          SetDoOpExecutedFunctor(null);
          return;
        }
        if (f == null)
        {
          f = delegate(IAction action, string dynEnv, IFunction<string, TimeSpan> times)
          {
            // Only the wall-clock elapsed time reaches the adapted observer; user and privileged
            // times are dropped.
            value(action, dynEnv, times.Apply(ElapsedTimeName));
          };
        }
        SetDoOpExecutedFunctor(f);
      }
    }
    static void DoOpExecuted(IAction action, string dynEnv, IFunction<string, TimeSpan> times)
    {
      // The field is read once into a local, so a concurrent reset to null between the check and
      // the call cannot cause a null invocation.
      VoidFunctor<IAction, string, IFunction<string, TimeSpan>> f = s_DoOpExecutedFunctor;
      if (f == null)
      {
        // fast !
        return;
      }
      f(action, dynEnv, times);
    }
    /// <summary>
    /// Simple actions are able to inform everybody, that creation has taken place.
    /// </summary>
    private static VoidFunctor<IAction>
      s_LogCreationFunctor;
    public static VoidFunctor<IAction>
    LogCreationFunctor
    {
      get
      {
        return s_LogCreationFunctor;
      }
      set
      {
        s_LogCreationFunctor = value;
      }
    }
    static void LogCreation(IAction action)
    {
      VoidFunctor<IAction> f = SimpleAction.LogCreationFunctor;
      if (f != null)
      {
        f(action);
      }
    }
    /// <summary>
    /// Every working class gets its name via constructor, which can only be assigned
    /// once to avoid confusion.
    /// </summary>
    readonly string m_Name;
    /// <summary>
    /// As opposed to the dynamic envirionment an argument to method DoOp (and probably 
    /// also to some other methods of this object, maybe for a related object or forthcoming
    /// static environment method SuccessFunctor contains all informations, which are 
    /// considered to be predefined at design time.
    /// The static environment is aggregated at constructor, the intention being, that 
    /// code, which is possibly executed at run time, must not be present as a questionable
    /// literal, but must be protected at compile time.
    /// </summary>
    readonly string m_StaticEnv;
    /// <summary>
    /// This is the functor, which embodies the action per se.
    /// Although throwing exceptions from the action, if he applies for obvious reasons, 
    /// shall be made obsolete with this design for cleaner programming.
    /// A null return value shows, that everthing is allright, if the logic is consistent.
    /// </summary>
    Functor<string, IProblemDesc>
      m_DoOpFunctor;
    public Functor<string, IProblemDesc>
    DoOpFunctor
    {
      get
      {
        return m_DoOpFunctor;
      }
      set
      {
        m_DoOpFunctor = value;
      }
    }
    /// <summary>
    /// Normally, this functor favours all (in the best case dynamic enough) 
    /// dynamic environments.
    /// </summary>
    Functor<string, bool>
      m_OpMakesSenseFunctor;
    public Functor<string, bool>
    OpMakesSenseFunctor
    {
      get
      {
        return m_OpMakesSenseFunctor;
      }
      set
      {
        m_OpMakesSenseFunctor = value;
      }
    }
    /// <summary>
    /// Normally, this function is just delegating to OpMakesSense.
    /// </summary>
    Functor<string, bool>
      m_CanDoOpFunctor;
    public Functor<string, bool>
    CanDoOpFunctor
    {
      get
      {
        return m_CanDoOpFunctor;
      }
      set
      {
        m_CanDoOpFunctor = value;
      }
    }
    public SimpleAction(string name, string staticEnv)
    {
      m_Name = name;
      m_StaticEnv = staticEnv;
      // The creation observer receives the instance before any DoOpFunctor or other functor has
      // been assigned.
      LogCreation(this);
    }
    public string Name
    {
      get
      {
        return m_Name;
      }
    }
    public string StaticEnv
    {
      get
      {
        return m_StaticEnv;
      }
    }
    /// <summary>
    /// Runs the work functor with licence checking and timing. Without a functor it returns null,
    /// which means no problem, and no licence check or timing happens.
    /// </summary>
    public IProblemDesc DoOp(string dynEnv)
    {
      Functor<string, IProblemDesc>
      f = m_DoOpFunctor;
      if (f == null)
      {
        return null;
      }
      // A failed licence check returns a problem description instead of running the work, and the
      // observer is not notified.
      if (!IsLicenseCurrentlyAvailable(this, dynEnv))
      {
        return new SimpleProblemDesc(false);
      }
      Stopwatch stopw = new Stopwatch();
      // User and privileged processor times are process-wide, so time used by other threads during
      // the call is counted too.
      Process proc = Process.GetCurrentProcess();
      TimeSpan t0clock = proc.UserProcessorTime;
      TimeSpan t0system = proc.PrivilegedProcessorTime;
      stopw.Start();
      // If the functor throws, no timings are reported and the exception reaches the caller.
      IProblemDesc ret = f(dynEnv);
      stopw.Stop();
      TimeSpan t1clock = proc.UserProcessorTime;
      TimeSpan t1system = proc.PrivilegedProcessorTime;
      ExtendedDictionary<string, TimeSpan> dict =
        new ExtendedDictionary<string, TimeSpan>();
      // For example, a 2.0 s stopwatch reading against 1.5 s user and 0.1 s privileged time means
      // the call spent roughly 0.4 s waiting rather than computing.
      dict[ElapsedTimeName] = stopw.Elapsed;
      dict[UserTimeName] = t1clock - t0clock;
      dict[PrivilegedTimeName] = t1system - t0system;
      DoOpExecuted(this, dynEnv, dict);
      return ret;
    }
    public bool OpMakesSense(string dynEnv)
    {
      if (!IsLicenseInPrincipleAvailable(this, dynEnv))
      {
        return false;
      }
      Functor<string, bool>
        f = m_OpMakesSenseFunctor;
      if (f == null)
      {
        return true;
      }
      return f(dynEnv);
    }
    public bool CanDoOp(string dynEnv)
    {
      if (!IsLicenseInPrincipleAvailable(this, dynEnv))
      {
        return false;
      }
      Functor<string, bool>
        f = m_CanDoOpFunctor;
      if (f == null)
      {
        // Without its own functor, CanDoOp falls back to OpMakesSense, which repeats the
        // in-principle licence check.
        return OpMakesSense(dynEnv);
      }
      return f(dynEnv);
    }
  }
}
