using torneTec.Common.Foundation.BasicDataStructureInterfaces;


namespace torneTec.Common.Foundation.BasicDataStructures.Misc
{
    /// <summary>
    /// provides a very simple implementation of IProblemDesc
    /// </summary>
    public class ProblemDesc : IProblemDesc
    {
        /// <summary>
        /// Only success or failure is carried; no further problem detail is stored.
        /// </summary>
        private bool m_Success;

        public ProblemDesc(bool success)
        {
            m_Success = success;
        }

        public bool Success
        {
            get { return m_Success; }
        }
    }
}
