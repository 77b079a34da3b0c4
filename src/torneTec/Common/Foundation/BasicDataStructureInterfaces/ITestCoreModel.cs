using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  /// <summary>
  /// Testcoremodell (TCM): Ein Typ begrenzt eine Menge einfacher Values, die das Objekt annehmen kann (was aber durchaus auch Container mit mehreren Objekten drzu sein knnen, vor Allem bei EnumerableWithType_NR). Als Werten soll das ber eine Klasse definierte Type System aus der .NET FW zu erhalten sein (bekommt man ber object.GetType). Die Werte sollen alle von der Property-Schnittstelle zugreifbar sein. Wenn ein Wert gesetzet/gelesen wird, wird ein Type-Objekt Required/delivered. Ein Converter (eigentlich Comparer) vergleicht erst einmal nur auf 1:1-Gleichheit (sollte aber so nicht stehen bleiben, sondern erweitert werden knnen).
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public interface ITestCoreModel<T> : ITransaction
  {
    /// <summary>
    /// CallDelay and DataDelayFunctor give delays applied to calls and to data values respectively.
    /// </summary>
    System.TimeSpan CallDelay { get; }
    Functor<object, System.TimeSpan> DataDelayFunctor { get; }
    /// <summary>
    /// Turns off change events until the model resumes them, such as for bulk updates.
    /// </summary>
    void SuppressChangeNotifications();

    /// <summary>
    /// Named property collections, each mapping a name to a property, forest, signal chain or set
    /// over the model objects.
    /// </summary>
    IProperty<string, IProperty<T, object>> SimpleProperties { get; }
    IProperty<string, IProperty<T, T>> ParentProperties { get; }
    IProperty<string, IForest<T>> Forests { get; }
    IProperty<string, ILevelledForest<T>> LevelledForests { get; }
    IProperty<string, ISignalChain<T>> SignalChains { get; }
    IProperty<string, IReadSet<T>> ReadSets {get;}

    T Create();
    /// <summary>
    /// Id must be unique; FindByID and RemoveByID locate the object by it.
    /// </summary>
    T Create(String Id);
    void RegisterNewObject(T t);
    void RegisterNewObject(T t, String Id);
    string ID(T t);
    T FindByID(string Id);
    void RemoveByID(string Id);
    void RemoveObject(T t);

    /// <summary>
    /// Raised before an object is removed, so listeners can still reach it.
    /// </summary>
    event VoidFunctor<Object, TestCoreModelRemovingObjectEventArgs<T>> OnRemoving;
  }
}
