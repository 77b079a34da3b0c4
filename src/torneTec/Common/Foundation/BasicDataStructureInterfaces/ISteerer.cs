using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// A Steerer is a piece of software that is responsible for logging, user interaction,
  /// global application (resource) management, and the like.
  /// Steerer might act in a hierarchical manner, so that high-level steerer might receive
  /// message from a number of sub steerers.
  /// New messages are communicated by tupels. Each tupel is identified by its name and
  /// has exactly one corresponding actual message arguments list. For example,
  /// (DBG_LOAD_ASDF, 'C:\temp.dll') is such a tupel. The name is an arbitrary string
  /// that describes the message. It is recommended to use nice distinct prefixes for message
  /// categories. The argument's list must adhere to some formats that are depend on the
  /// name. Thus, messages are typed and the ISteerer should provide means to get
  /// information about message types. Only the except for user is arbitrary object.
  /// </summary>
  public interface ISteerer // <ApplicationResource>
  {
    //////////////////////////////////////////////////
    // Debug messages
    void Trace(String name, params Object[] args);
    /// <summary>
    /// Overloads taking parentSteerer let a sub steerer pass on messages in the hierarchy.
    /// </summary>
    void Trace(ISteerer parentSteerer, String name, params Object[] args);
    void Info(String name, params Object[] args);
    void Info(ISteerer parentSteerer, String name, params Object[] args);
    void Warning(String name, params Object[] args);
    void Warning(ISteerer parentSteerer, String name, params Object[] args);
    void Error(String name, params Object[] args);
    void Error(ISteerer parentSteerer, String name, params Object[] args);

    //////////////////////////////////////////////////
    // Query requests
    Object Query(String name, params Object[] args);
    /// <summary>
    /// Same as Query, but takes the arguments as a collection; the parentSteerer overload forwards
    /// through the hierarchy.
    /// </summary>
    Object QueryValue(String name, System.Collections.ICollection args);
    Object QueryValue(ISteerer parentSteerer, String name, System.Collections.ICollection args);
  }
}
