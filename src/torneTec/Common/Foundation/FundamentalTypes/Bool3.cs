/*
 * Bool3 wraps one BoolValues in an immutable struct; the constructors and the three static
 * properties make values, the Is properties test them, and the two operators and Parse build new
 * values from them, never changing an existing one.
 */
using System;

namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// Three-valued logic: true, false or unknown (Kleene). And is false as soon as one side is
    /// false, unknown if one side is unknown and none false; not keeps unknown.
    /// </summary>
    public struct Bool3
    {
        public enum BoolValues
        {
            False,
            True,
            unknown
        }

        /// <summary>
        /// As this is a struct, default(Bool3) and new Bool3() hold the enum's first member, False,
        /// not unknown.
        /// </summary>
        private readonly BoolValues m_Value;

        public Bool3(bool b)
        {
            m_Value = b ? BoolValues.True : BoolValues.False;
        }

        public Bool3(BoolValues v)
        {
            m_Value = v;
        }

        public static Bool3 True
        {
            get { return new Bool3(BoolValues.True); }
        }

        public static Bool3 False
        {
            get { return new Bool3(BoolValues.False); }
        }

        public static Bool3 Unknown
        {
            get { return new Bool3(BoolValues.unknown); }
        }

        public bool IsTrue
        {
            get { return m_Value == BoolValues.True; }
        }

        public bool IsFalse
        {
            get { return m_Value == BoolValues.False; }
        }

        public bool IsUnknown
        {
            get { return m_Value == BoolValues.unknown; }
        }

        /// <summary>
        /// Reads "True", "False" or "Unknown" (any case); throws FormatException otherwise.
        /// </summary>
        public static Bool3 Parse(string s)
        {
            if (s == null)
                throw new ArgumentNullException("s");
            // Surrounding white space is ignored, so " TRUE " reads as True; the exception message
            // quotes the untrimmed input.
            string t = s.Trim();
            if (string.Equals(t, "true", StringComparison.OrdinalIgnoreCase))
                return True;
            if (string.Equals(t, "false", StringComparison.OrdinalIgnoreCase))
                return False;
            if (string.Equals(t, "unknown", StringComparison.OrdinalIgnoreCase))
                return Unknown;
            throw new FormatException("'" + s + "' is no Bool3 value");
        }

        public static Bool3 operator &(Bool3 a, Bool3 b)
        {
            if (a.IsFalse || b.IsFalse)
                return False;
            if (a.IsUnknown || b.IsUnknown)
                return Unknown;
            return True;
        }

        public static Bool3 operator !(Bool3 a)
        {
            // Unknown negates to itself; otherwise the result is the opposite known value, e.g.
            // !True gives False.
            if (a.IsUnknown)
                return a;
            return new Bool3(!a.IsTrue);
        }

        public override string ToString()
        {
            // The unknown member is written with a capital U, so every result of ToString reads
            // back through Parse to the same value.
            return IsUnknown ? "Unknown" : m_Value.ToString();
        }
    }
}
