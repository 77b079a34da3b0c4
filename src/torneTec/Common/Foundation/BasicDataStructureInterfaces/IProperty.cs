/*
 * Models a property over objects T with values R through function objects for typing, reading,
 * writing and string conversion. It also supports transactions and raises a change event. Setters
 * take an owner–value pair and return a bool.
 */
using System;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IProperty<T, R> : ITransaction, IAdditionalInformation // <PropertyChanged>
  {
    IFunction<T, IType> ValueTypeFunction
    { get; }
    IFunction<T, R> GetterFunction
    { get; }
    IFunction<T, Bool3> SettableFunction
    { get; }
    IFunction<Pair<T, R>, bool> SetterFunction
    { get; }


    IFunction<T, String> StringGetterFunction
    { get; }
    IFunction<Pair<T, String>, bool> StringSetterFunction
    { get; }

    // Functions
    ///////////////////////////////////////////////////
    // Event broadcast
    event VoidFunctor<object, PropertyChangedEventArgs<T, R>> Changed;
  }
}
