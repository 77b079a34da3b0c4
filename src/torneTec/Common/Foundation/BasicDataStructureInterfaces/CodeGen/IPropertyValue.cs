/*
 * Holds one property's getter and setter as replaceable delegates.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces.CodeGen
{
  public interface IPropertyValue
  {
    Functor<object, object> Getter { get; set; }
    VoidFunctor<object, object> Setter { get; set; }
  }
}
