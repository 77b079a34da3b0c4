/*
 * Holds pluggable arithmetic, ordering, parsing and formatting operations for a type T as static
 * delegates, so generic code can compute on T without constraints. Callers install each operation
 * through its Set method, then call the matching static operation, which invokes the stored
 * delegate. Because the class is a static generic, each closed type such as Arithmetic<int> or
 * Arithmetic<double> keeps its own delegates and its own Zero and One. Ordering, parsing and
 * formatting fall back to fixed results when no delegate is set; the other operations need their
 * delegate set before use.
 */
using System;




namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class Arithmetic<T>
    {


        

        /// <summary>
        /// Formatting delegate that returns false when it cannot format v; TryToString passes its
        /// style and provider straight through.
        /// </summary>
        public delegate bool ToStringFunctor(T v, System.Globalization.NumberStyles numberStyle, IFormatProvider formatProvider, out string result);
        public delegate bool TryParseFunctor(string s, System.Globalization.NumberStyles numberStyle, IFormatProvider formatProvider, out T v);


        /// <summary>
        /// Add, Subtract, Minus, Mult, Divide and Inverse invoke their delegate with no null check,
        /// so calling one before its setter throws a NullReferenceException.
        /// </summary>
        private static Functor<T, T, T> addFunctor;

        public static void SetAddFunctor(Functor<T, T, T> f) { addFunctor = f; }
        public static T Add(T v1, T v2) { return addFunctor(v1, v2); }









        private static Functor<T, T, T> subtractFunctor;

        public static void SetSubtractFunctor(Functor<T, T, T> f) { subtractFunctor = f; }
        public static T Subtract(T v1, T v2) { return subtractFunctor(v1, v2); }



        private static Functor<T, T> minusFunctor;



        public static void SetMinusFunctor(Functor<T, T> f) { minusFunctor = f; }
        public static T Minus(T v) { return minusFunctor(v); }


        /// <summary>
        /// Zero and One are plain stored values, default(T) until assigned; nothing here derives
        /// them from the operations.
        /// </summary>
        private static T zero;
        public static T Zero
        {
            get { return zero; }
            set { zero = value; }
        }







        private static Functor<T, T, T> multFunctor;

        public static void SetMultFunctor(Functor<T, T, T> f) { multFunctor = f; }
        public static T Mult(T v1, T v2) { return multFunctor(v1, v2); }







        private static Functor<T, T, T> divideFunctor;

        public static void SetDivideFunctor(Functor<T, T, T> f) { divideFunctor = f; }
        public static T Divide(T v1, T v2) { return divideFunctor(v1, v2); }



        private static Functor<T, T> inverseFunctor;

        public static void SetInverseFunctor(Functor<T, T> f) { inverseFunctor = f; }
        public static T Inverse(T v) { return inverseFunctor(v); }


        private static T one;
        public static T One
        {
            get { return one; }
            set { one = value; }
        }




        private static Functor<T, T, bool> isSmallerFunctor;
        /// <summary>
        /// Only stored; IsSmaller does not consult this flag.
        /// </summary>
        private static bool isCompleteOrder;

        public static void SetIsSmallerFunctor(Functor<T, T, bool> f) { isSmallerFunctor = f; }
        /// <summary>
        /// Without a comparison delegate every pair compares as not smaller, so callers see no
        /// ordering rather than an error.
        /// </summary>
        public static bool IsSmaller(T v1, T v2) { return isSmallerFunctor == null ? false : isSmallerFunctor(v1, v2); }
        public static bool IsCompleteOrder
        {
            get { return isCompleteOrder; }
            set { isCompleteOrder = value; }
        }






        private static TryParseFunctor tryParseFunctor;

        public static void SetTryParseFunctor(TryParseFunctor f) { tryParseFunctor = f; }
        /// <summary>
        /// Without a parse delegate the result is default(T) and false, which makes Parse throw.
        /// </summary>
        public static bool TryParse(string s, System.Globalization.NumberStyles numberStyle, IFormatProvider formatProvider, out T result) { if (tryParseFunctor == null) { result = default(T); return false; } return tryParseFunctor(s, numberStyle, formatProvider, out result); }
        public static bool TryParse(string s, out T result) { return TryParse(s, System.Globalization.NumberStyles.Any, null, out result); }
        public static T Parse(string s)
        {
            T result;
            bool ret = TryParse(s, out result);
            if (!ret)
            {
                throw new Exception("Could not parse string");
            }
            return result;
        }

        private static ToStringFunctor toStringFunctor;

        public static void SetToStringFunctor(ToStringFunctor f) { toStringFunctor = f; }
        /// <summary>
        /// Without a format delegate it falls back to v.ToString(), or an empty string for null,
        /// ignores style and provider, and reports success.
        /// </summary>
        public static bool TryToString(T v, System.Globalization.NumberStyles numberStyle, IFormatProvider formatProvider, out string result) { if (toStringFunctor == null) { result = (v == null) ? "" : v.ToString(); return true; } return toStringFunctor(v, numberStyle, formatProvider, out result); }
        public static string ToString(T v)
        {
            string result;
            bool ret = TryToString(v, System.Globalization.NumberStyles.Any, null, out result);
            if (!ret)
            {
                throw new Exception("Could not convert to String");
            }
            return result;
        }
    }
}
