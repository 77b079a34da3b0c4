/*
 * Routes assertion failures and debug messages to handlers installed through AssertFunctor and
 * DebugOutFunctor, each receiving the module name, the description and the extra name/value pairs.
 * Assert and DebugOut are marked Conditional("DEBUG"), so callers compiled without DEBUG drop the
 * call, argument evaluation included, while Verify always checks. With no handler set, failures
 * and messages are silently ignored.
 */
using System.Diagnostics;
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class Assertion
    {
        static VoidFunctor<string, string, IList<Pair<string, object>>> s_AssertFunctor;
        static VoidFunctor<string, string, IList<Pair<string, object>>> s_DebugOutFunctor;

        public static VoidFunctor<string, string, IList<Pair<string, object>>> AssertFunctor { get { return s_AssertFunctor; } set { s_AssertFunctor = value; } }

        [Conditional("DEBUG")]
        public static void Assert(string module, bool b, string desc, params Pair<string, object>[] addArgs) { Assert1(module, b, desc, addArgs); }
        [Conditional("DEBUG")]
        public static void Assert1(string module, bool b, string desc, IList<Pair<string, object>> addArgs)
        {
            if (b) return;
            if (AssertFunctor == null) return;
            AssertFunctor(module, desc, addArgs);
        }

        /// <summary>
        /// Same check as Assert1 but not conditional, so it also runs in builds without DEBUG.
        /// </summary>
        public static void Verify(string module, bool b, string desc, params Pair<string, object>[] addArgs) { Verify1(module, b, desc, addArgs); }
        public static void Verify1(string module, bool b, string desc, IList<Pair<string, object>> addArgs)
        {
            if (b) return;
            if (AssertFunctor == null) return;
            AssertFunctor(module, desc, addArgs);
        }

        public static VoidFunctor<string, string, IList<Pair<string, object>>> DebugOutFunctor { get { return s_DebugOutFunctor; } set { s_DebugOutFunctor = value; } }

        [Conditional("DEBUG")]
        public static void DebugOut(string module, string desc, params Pair<string, object>[] addArgs) { DebugOut1(module, desc, addArgs); }
        [Conditional("DEBUG")]
        public static void DebugOut1(string module, string desc, IList<Pair<string, object>> addArgs)
        {
            if (DebugOutFunctor == null) return;
            DebugOutFunctor(module, desc, addArgs);
        }
    }
}
