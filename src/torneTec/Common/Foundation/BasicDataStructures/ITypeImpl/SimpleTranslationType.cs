using System.Collections.Generic;
using System.Linq;
using System.Resources;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.ITypeImpl
{
    /// <summary>
    /// Functors to deliver display strings from values.
    /// </summary>
    public class SimpleTranslationType : DecoratorType
    {
        /// <summary>
        /// Creates a simple translation type, that ressolves a value to a displayed sting bu a resource manager.
        /// </summary>
        /// <param name="elemType">decorated type, from which the value space are obtained.</param>
        /// <param name="resMan">Resource manager, that holds the resource string.</param>
        /// <param name="resKeyPrefix">Resource key prefix, e.g. "MyEnumPrefix"; resource strings must be "MyEnumPrefixenum1, .., "MyEnumPrefixenumN".</param>
        /// <returns></returns>
        public static IType Create(IType elemType, ResourceManager resMan, string resKeyPrefix)
        {
            SimpleTranslationType tr = new SimpleTranslationType(elemType, (obj) =>
            {
                // Key is prefix plus the decorated type's own text. When the resource is missing,
                // that key itself is shown.
                string s = resKeyPrefix + elemType.ValueToString(obj);
                string s2 = resMan.GetString(s);
                return (s2 != null) ? s2 : s;
            }
            , (str) =>
            {
                foreach (object obj in elemType.Values)
                {
                    string s = resKeyPrefix + elemType.ValueToString(obj);
                    string s2 = resMan.GetString(s);
                    // Only values that have a resource string can be found this way; a value that
                    // is shown by its bare key is never matched.
                    if (s2 == str)
                    {
                        return obj;
                    }
                }
                return null;
            });
            return tr;
        }

        /// <summary>
        /// Creates a simuple translation type from a (not nessessarily ordered) Dictionary
        /// </summary>
        /// <param name="elemType">decorated type, from which the value space are obtained.</param>
        /// <param name="table">maps from decltype.Value -> display string</param>
        /// <returns></returns>
        public static IType Create(IType elemType, IDictionary<object, string[]> table)
        {
            return new SimpleTranslationType(elemType, obj =>
             {
                 string[] oStrs;
                 if (table.TryGetValue(obj, out oStrs))
                 {
                     // The first string in the array is the display text; the other strings are
                     // only accepted when parsing.
                     return oStrs.FirstOrDefault();
                 }
                 // A value that is not in the table is shown by its ToString.
                 return obj.ToString();
             }, str =>
             {
                 // If no array contains the string, this is the default entry, whose key is null.
                 return table.FirstOrDefault(trs => trs.Value.Contains(str)).Key; 
             }
                );
        }

        /// <summary>
        /// Initializes this SimpleTranslationType. This constructor allows individual translation parsing functions.
        /// </summary>
        /// <param name="elemType">decorated type, from which the value space are obtained.</param>
        /// <param name="translateFunctor">Parsing from elemType.Value -> display string</param>
        /// <param name="retranslateFunctor">Parsing from display string -> elemType.Value</param>
        public SimpleTranslationType(IType elemType, Functor<object, string> translateFunctor, Functor<string, object> retranslateFunctor)
            :base(elemType)
        {
            f_Translate = translateFunctor;
            f_ReTranslate = retranslateFunctor;
        }

        private Functor<object, string> f_Translate;
        private Functor<string, object> f_ReTranslate;

        public override bool IsValue(object v)
        {
            return Decorated.IsValue(v);
        }
        public override bool FromArbitraryValue(ref object v)
        {
            if (Decorated.FromArbitraryValue(ref v))
            {
                return true;
            }
            // At this point only a string or null is tried as display text; any other type is
            // rejected.
            if (v != null && v.GetType() != typeof(string))
            {
                // it is neither our deco type, no our native type
                return false;
            }
            string str = (string)v;
            object val;
            if (TryStringToValue(str, out val))
            {
                v = val;
                return true;
            }
            return false;
        }
        public override string ValueToString(object o)
        {
            string str = null;
            if (Decorated.IsValue(o))
            {
                str = f_Translate(o);
            }
            else if (IsValue(o))
            {
                str = string.Copy((string)o);
            }
            return str;
        }
        public override object StringToValue(string s)
        {
            return f_ReTranslate(s);
        }
        public override bool TryStringToValue(string s, out object v)
        {
            v = StringToValue(s);
            // A null result counts as a failure, so a value that really is null can never be
            // parsed from text.
            return (v == null) ? false : true;
        }
      
        public override IEnumerable<object> Values
        {
            get
            {
                return Decorated.Values;
            }
        }
        public override IEnumerable<System.Type> Types
        {
            get
            {
                return Decorated.Types;
            }
        }
    }
}
