/*
 * Carries a single success flag fixed at construction and exposes it read-only through
 * IProblemDesc's Success property.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;

    /// <summary>
    /// Simple problem description.
    /// </summary>
    public class SimpleProblemDesc : IProblemDesc
    {
        /// <exclude/>
        private bool m_Success;

        /// <exclude/>
        public SimpleProblemDesc(bool success)
        {
            // There is no setter, so the flag cannot change afterwards.
            m_Success = success;
        }

        /// <exclude/>
        public bool Success
        {
            get
            {
                return m_Success;
            }
        }
    }
}
