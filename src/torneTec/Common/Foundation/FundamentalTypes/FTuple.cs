namespace torneTec.Common.Foundation.FundamentalTypes
{
    /// <summary>
    /// Builds tuples with the component types inferred from the arguments.
    /// </summary>
    public static class FTuple
    {
        public static Pair<A, B> Get<A, B>(A a, B b)
        {
            return new Pair<A, B>(a, b);
        }

        public static Triple<A, B, C> Get<A, B, C>(A a, B b, C c)
        {
            return new Triple<A, B, C>(a, b, c);
        }

        public static Quadruple<A, B, C, D> Get<A, B, C, D>(A a, B b, C c, D d)
        {
            return new Quadruple<A, B, C, D>(a, b, c, d);
        }
    }
}
