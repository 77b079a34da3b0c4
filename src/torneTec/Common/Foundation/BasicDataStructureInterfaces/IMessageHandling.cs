/*
 * Manages labelled message contexts by creating, peeking, popping and pushing them. It also emits
 * info and trace messages by label, with named arguments given as name–value pairs. Each operation
 * has a params form and a "1" twin that takes an IList of pairs.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IMessageHandling
  {
    void CreateContext1(String label, IList<Pair<String, Object>> namedArgs);
    void CreateContext(String label, params Pair<String, Object>[] namedArgs);
    IMessageContext PeekContext1(String label, IList<Pair<String, Object>> namedArgs);
    IMessageContext PeekContext(String label, params Pair<String, Object>[] namedArgs);
    void PopContext1(String label, IList<Pair<String, Object>> namedArgs);
    void PopContext(String label, params Pair<String, Object>[] namedArgs);
    void PushContext1(String label, IMessageContext context, IList<Pair<String, Object>> namedArgs);
    void PushContext(String label, IMessageContext context, params Pair<String, Object>[] namedArgs);

    /// <summary>
    /// Info and Trace take the same label and named-argument shape as the context operations.
    /// </summary>
    void Info1(String label, IList<Pair<String, Object>> namedArgs);
    void Info(String label, params Pair<String, Object>[] namedArgs);
    void Trace1(String label, IList<Pair<String, Object>> namedArgs);
    void Trace(String label, params Pair<String, Object>[] namedArgs);
  }
}
