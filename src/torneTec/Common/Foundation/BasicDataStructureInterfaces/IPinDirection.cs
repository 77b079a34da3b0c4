/*
 * Describes a pin through five separate boolean flags: in, out, bus, power and reference.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
  public interface IPinDirection
  {
    bool IsIn { get; }
    bool IsOut { get; }
    bool IsBus { get; }
    bool IsPower { get; }
    bool IsReference { get; }
  }
}
