/*
 * Static front for four registered delegates that check, pull, list and release string-named
 * entries. Each setter keeps only the first non-null delegate it receives, so later registrations
 * are ignored. Each operation reads its delegate into a local once and falls back to a fixed
 * result when none is registered. The params overloads just forward their arrays to the numbered
 * variants.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    using System.Collections.Generic;

    public static class LManager
    {
        private static Functor<IEnumerable<string>, bool>
            checkAvailableFunctor;
        private static Functor<IEnumerable<string>, VoidFunctor<IEnumerable<string>>,
            System.IDisposable> pullFunctor;
        private static Functor<IEnumerable<string>> pulledFunctor;
        private static Functor<IEnumerable<string>, IEnumerable<string>>
            releaseFunctor;

        public static void SetCheckAvailableFunctor(Functor<IEnumerable<string>, bool> f)
        {
            if (checkAvailableFunctor == null)
                checkAvailableFunctor = f;
        }

        public static void SetPullFunctor(Functor<IEnumerable<string>, VoidFunctor<IEnumerable<string>>,
            System.IDisposable> f)
        {
            if (pullFunctor == null)
                pullFunctor = f;
        }

        public static void SetPulledFunctor(Functor<IEnumerable<string>> f)
        {
            if (pulledFunctor == null)
                pulledFunctor = f;
        }

        public static void SetReleaseFunctor(Functor<IEnumerable<string>, IEnumerable<string>> f)
        {
            if (releaseFunctor == null)
                releaseFunctor = f;
        }

        public static bool IsInitialized
        {
            get
            {
                // Only the check and pulled delegates count here, so pull and release may still be
                // unset when this reports true.
                return (checkAvailableFunctor != null) &&
                       (pulledFunctor != null);
            }
        }

        public static bool CheckAvailable(params string[] eN)
        {
            return CheckAvailable1(eN);
        }

        public static bool CheckAvailable1(IEnumerable<string> eN)
        {
            Functor<IEnumerable<string>, bool> cAF = checkAvailableFunctor;
            if (cAF == null)
                return false;
            return cAF(eN);
        }

        public static System.IDisposable Pull(
            VoidFunctor<IEnumerable<string>> lostLicenseFunctor, params string[] eN)
        {
            return Pull1(lostLicenseFunctor, eN);
        }

        public static System.IDisposable Pull1(
            VoidFunctor<IEnumerable<string>> lostLicenseFunctor, IEnumerable<string> eN)
        {
            Functor<IEnumerable<string>, VoidFunctor<IEnumerable<string>>,
                System.IDisposable> pF = pullFunctor;
            // With no pull delegate nothing is acquired and null is returned, so callers must
            // allow a null handle; the delegate takes the names first and the callback second, the
            // reverse of this method's parameter order.
            if (pF == null)
                return null;
            return pF(eN, lostLicenseFunctor);
        }

        public static IEnumerable<string> Pulled()
        {
            Functor<IEnumerable<string>> pF = pulledFunctor;
            // Returns a new empty array rather than null.
            if (pF == null)
                return new string[0];
            return pF();
        }

        public static IEnumerable<string> Release(params string[] eN)
        {
            return Release1(eN);
        }

        public static IEnumerable<string> Release1(IEnumerable<string> eN)
        {
            Functor<IEnumerable<string>, IEnumerable<string>>
                rF = releaseFunctor;
            // Without a release delegate the input names are returned unchanged, e.g. Release("a",
            // "b") yields the same two-element array.
            if (rF == null)
                return eN;
            return rF(eN);
        }
    }
}
