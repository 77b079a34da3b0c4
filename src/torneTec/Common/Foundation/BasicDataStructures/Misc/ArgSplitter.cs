namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;

  using torneTec.Common.Foundation.FundamentalTypes;

  /// <summary>
  /// Reads typed values from an untyped argument list and reports whether count and types matched.
  /// </summary>
  public static class ArgSplitter
  {
    #region reference types / arrays
    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool Separate<T>(IList args, out T arg)
    {
      bool b = true;
      // Items past the first are ignored, so longer lists still match.
      if (args.Count >= 1)
      {
        b &= GetAs(args[0], out arg);
      }
      else
      {
        arg = default(T); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool SeparateAllowNull<T>(IList args, out T arg) where T : class
    {
      bool b = true;
      if (args.Count >= 1)
      {
        b &= GetAsAllowNull(args[0], out arg);
      }
      else
      {
        arg = default(T); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool Separate<T1, T2>(IList args, out T1 arg1, out T2 arg2)
    {
      bool b = true;
      // All items are still read after a mismatch, so the out values hold whatever did match.
      if (args.Count >= 2)
      {
        b &= GetAs(args[0], out arg1);
        b &= GetAs(args[1], out arg2);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool SeparateAllowNull<T1, T2>(IList args, out T1 arg1, out T2 arg2)
    {
      bool b = true;
      if (args.Count >= 2)
      {
        b &= GetAsAllowNull(args[0], out arg1);
        b &= GetAsAllowNull(args[1], out arg2);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool Separate<T1, T2, T3>(IList args, out T1 arg1, out T2 arg2, out T3 arg3)
    {
      bool b = true;
      // Needs at least three items; any extra items are not looked at.
      if (args.Count >= 3)
      {
        b &= GetAs(args[0], out arg1);
        b &= GetAs(args[1], out arg2);
        b &= GetAs(args[2], out arg3);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); arg3 = default(T3); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool SeparateAllowNull<T1, T2, T3>(IList args, out T1 arg1, out T2 arg2, out T3 arg3)
    {
      bool b = true;
      // On too few items every out value is its default and the result is false.
      if (args.Count >= 3)
      {
        b &= GetAsAllowNull(args[0], out arg1);
        b &= GetAsAllowNull(args[1], out arg2);
        b &= GetAsAllowNull(args[2], out arg3);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); arg3 = default(T3); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool Separate<T1, T2, T3, T4>(IList args, out T1 arg1, out T2 arg2, out T3 arg3, out T4 arg4)
    {
      bool b = true;
      // Each position is checked on its own; the result is true only if all four match.
      if (args.Count >= 4)
      {
        b &= GetAs(args[0], out arg1);
        b &= GetAs(args[1], out arg2);
        b &= GetAs(args[2], out arg3);
        b &= GetAs(args[3], out arg4);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); arg3 = default(T3); arg4 = default(T4); b = false;
      }
      return b;
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. 
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="arg">the argument to be extracted</param>
    /// <returns>true if the given arguments and their types match with the assumption of the extractor's template. false if not.</returns>
    public static bool SeparateAllowNull<T1, T2, T3, T4>(IList args, out T1 arg1, out T2 arg2, out T3 arg3, out T4 arg4)
    {
      bool b = true;
      // Like the four-item Separate, but null items are accepted for reference type parameters.
      if (args.Count >= 4)
      {
        b &= GetAsAllowNull(args[0], out arg1);
        b &= GetAsAllowNull(args[1], out arg2);
        b &= GetAsAllowNull(args[2], out arg3);
        b &= GetAsAllowNull(args[3], out arg4);
      }
      else
      {
        arg1 = default(T1); arg2 = default(T2); arg3 = default(T3); arg4 = default(T4); b = false;
      }
      return b;
    }
    #endregion

    #region value types
    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. This is the overloaded method for value
    /// types.
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <returns>&lt;true&gt; and the extracted argument if the given arguments and their types match with the assumption of the extractor's template. 
    /// If not &lt;false&gt; and the default value of T are returned.</returns>
    public static Pair<bool, T> Separate<T>(IList args)
    {
      // Packs the success flag and the value into one result instead of out parameters.
      T t; bool b = Separate<T>(args, out t);
      return FTuple.Get(b, t);
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. This is the overloaded method for value
    /// types.
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <returns>&lt;true&gt; and the extracted arguments if the given arguments and their types match with the assumption of the extractor's template. 
    /// If not &lt;false&gt; and the default value of T are returned.</returns>
    public static Triple<bool, T1, T2> Separate<T1, T2>(IList args)
    {
      T1 t1; T2 t2; bool b = Separate<T1, T2>(args, out t1, out t2);
      return FTuple.Get(b, t1, t2);
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. This is the overloaded method for value
    /// types.
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <returns>&lt;true&gt; and the extracted arguments if the given arguments and their types match with the assumption of the extractor's template. 
    /// If not &lt;false&gt; and the default value of T are returned.</returns>
    public static Quadruple<bool, T1, T2, T3> Separate<T1, T2, T3>(IList args)
    {
      T1 t1; T2 t2; T3 t3; bool b = Separate<T1, T2, T3>(args, out t1, out t2, out t3);
      return FTuple.Get(b, t1, t2, t3);
    }

    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. This is the overloaded method for value
    /// types.
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="index">the position in the argument list</param>
    /// <param name="arg">the extracted argument</param>
    /// <returns>true if the given argument and its type match with the assumption of the extractor's template. false if not.</returns>
    public static bool GetAt<T>(IList args, int index, out T arg)
    {
      // A negative index passes this check, so the list's own indexer decides what happens.
      if (args.Count >= index + 1)
      {
        return GetAs(args[index], out arg);
      }
      else
      {
        arg = default(T);
        return false;
      }
    }

    #endregion

    #region general
    /// <summary>
    /// Extends the interface of "GetAt" usefull for eventArgs to extract the arguments from an arguments list. This is the overloaded method for reference
    /// types.
    /// </summary>
    /// <typeparam name="T">type of the argument that is to be extracted</typeparam>
    /// <param name="args">list of arguments</param>
    /// <param name="index">the position in the argument list</param>
    /// <param name="arg">the extracted argument</param>
    /// <returns>true if the extracted argument is equal to the assumption of the extractor's template</returns>
    public static bool GetAtAllowNull<T>(IList args, int index, out T arg) where T : class
    {
      if (args.Count >= index + 1)
      {
        return GetAsAllowNull(args[index], out arg);
      }
      else
      {
        arg = default(T);
        return false;
      }
    }

    static private bool GetAs<T>(object obj, out T value)
    {
      // A null object never matches, even for reference types.
      if (obj is T)
      {
        value = (T)obj;
        return true;
      }
      else
      {
        value = default(T);
        return false;
      }
    }

    static private bool GetAsAllowNull<T>(object obj, out T value)
    {
      // A null object counts as a match only when T is a reference type; the cast then yields
      // null.
      if ((obj is T) || ((!typeof(T).IsValueType) && (obj == null)))
      {
        value = (T)obj;
        return true;
      }
      else
      {
        value = default(T);
        return false;
      }
    }
    #endregion
  }
}
