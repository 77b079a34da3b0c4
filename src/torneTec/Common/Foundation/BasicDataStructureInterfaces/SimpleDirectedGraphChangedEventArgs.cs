/*
 * Serializable abstract base for directed graph change arguments that declares no members, leaving
 * every detail to subclasses.
 */
using System;


using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    #region SimpleDirectedGraphChangedEventArgs class

    [Serializable]
    public abstract class SimpleDirectedGraphChangedEventArgs<T> : EventArgs
    {
        protected SimpleDirectedGraphChangedEventArgs()
        {
        }
    }

    #endregion
}
