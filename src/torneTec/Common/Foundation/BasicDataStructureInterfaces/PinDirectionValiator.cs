/*
 * Formats pin directions as text and checks whether two pin directions may be connected.
 * Formatting uses a replaceable delegate and falls back to a built-in comma-separated form. The
 * signal-chain check looks up both pins' directions through the chain's direction function before
 * applying the pairwise rule.
 */
using System.Text;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public static class PinDirectionValiator
    {
        private static Functor<IPinDirection, string> m_PinDirectionToStringFunctor;

        public static Functor<IPinDirection, string> PinDirectionToStringFunctor
        {
            get { return m_PinDirectionToStringFunctor; }
            set { m_PinDirectionToStringFunctor = value; }
        }

        public static string PinDirectionToString(IPinDirection pD)
        {
            Functor<IPinDirection, string> functor = PinDirectionToStringFunctor;
            if (functor != null)
                return functor(pD);
            else
                return PinDirectionToStringDefault(pD);
        }

        public static void AppendString(StringBuilder sB, string v, ref bool first)
        {
            // The first call only clears the flag and later calls prefix ", ", so separators fall
            // only between items.
            if (first)
                first = false;
            else
                sB.Append(", ");
            sB.Append(v);
        }

        public static string PinDirectionToStringDefault(IPinDirection pD)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;
            if (pD.IsIn)
                AppendString(sb, "In", ref first);
            if (pD.IsOut)
                AppendString(sb, "Out", ref first);
            if (pD.IsBus)
                AppendString(sb, "Bus", ref first);
            if (pD.IsPower)
                AppendString(sb, "Power", ref first);
            if (pD.IsReference)
                AppendString(sb, "Reference", ref first);
            // Flags are listed in the fixed order In, Out, Bus, Power, Reference; e.g. IsIn and
            // IsBus give "In, Bus", and no flags give an empty string.
            return sb.ToString();
        }

        public static bool Validate(IPinDirection d1, IPinDirection d2)
        {
            // A missing direction on either side counts as compatible.
            if ((d1 == null) || (d2 == null))
                return true;
            // Requires one side In and the other Out, and then equal bus and power flags; e.g. In
            // against Out with both non-bus and non-power passes, while In against In fails.
            if ((d1.IsIn  &&  d2.IsOut) || (d1.IsOut  &&  d2.IsIn))
                if (d1.IsBus == d2.IsBus)
                    return d1.IsPower == d2.IsPower;
            return false;
        }

        /// <summary>
        /// Unlike null directions, a null chain or a null direction function makes the check fail.
        /// </summary>
        public static bool Validate<T>(ISignalChain<T> sC, T pin1, T pin2)
        {
            // intentionally don't handle default settings
            if (sC == null)
                return false;

            IFunction<T, IPinDirection> pDF = sC.PinDirectionFunction;
            if (pDF == null)
                return false;

            // get pin dirs
            IPinDirection pD1 = pDF.Apply(pin1);
            IPinDirection pD2 = pDF.Apply(pin2);

            return PinDirectionValiator.Validate(pD1, pD2);
        }
    }
}
