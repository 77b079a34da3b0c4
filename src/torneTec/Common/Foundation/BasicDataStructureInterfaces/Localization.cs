/*
 * Routes text localization through one replaceable delegate that receives the value, two
 * environment strings, a property name and extra arguments. When no delegate is set, a built-in
 * fallback either returns the value or concatenates it with the extra arguments.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System.Collections;
    using System.Diagnostics.CodeAnalysis;
    using System.Text;

    public static class Localization
    {
        public static readonly string TextProperty = "Text";

        public static readonly string IconProperty = "Icon";

        private static Functor<object, string, string, string, IList, object>
            s_LocalizeFunctor;

        public static Functor<object, string, string, string, IList, object> LocalizeFunctor
        {
            get { return s_LocalizeFunctor; }
            set { s_LocalizeFunctor = value; }
        }

        public static object Localize(object v,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string staticEnv,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string dynEnv,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string prop, params object[] addArgs)
        {
            // The params array is passed as the IList, since object[] implements IList.
            return Localize1(v, staticEnv, dynEnv, prop, addArgs);
        }

        public static object Localize1(object v,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string staticEnv,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string dynEnv,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string prop, IList addArgs)
        {
            Functor<object, string, string, string, IList, object> lF =
                LocalizeFunctor;
            // With no delegate set, null or empty addArgs returns v itself rather than its string
            // form, so a non-string value keeps its type.
            if (lF == null)
            {
                // default
                if ((null == addArgs) || (addArgs.Count == 0))
                    return v;
                // Otherwise v and each argument are appended as their string forms, e.g. v "Count:
                // " with args {3, " items"} gives "Count: 3 items"; null elements add nothing.
                StringBuilder sB = new StringBuilder();
                sB.Append(v);
                foreach (object obj in addArgs)
                    sB.Append(obj);
                return sB.ToString();
            }
            return lF(v, staticEnv, dynEnv, prop, addArgs);
        }

        public static string LocalizeDefault(object v,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string staticEnv,
            [SuppressMessage("System.Reflection", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "string")]
            string dynEnv, params object[] addArgs)
        {
            // The as cast turns any non-string result into null: e.g. v = 5 with no args and no
            // delegate makes Localize1 return the boxed 5, so this returns null.
            return Localize1(v, staticEnv, dynEnv, TextProperty, addArgs) as string;
        }
    }
}
