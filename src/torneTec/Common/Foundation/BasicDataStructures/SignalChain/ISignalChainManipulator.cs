/*
 * Replaces a signal chain's left and right pin forests, either one at a time through the
 * properties or both together in one call.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.SignalChain
{
  public interface ISignalChainManipulator<T>
  {
    torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<T> LeftPinForest { get; set; }
    torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<T> RightPinForest { get; set; }
    void SetLeftRightPinForests(torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<T> leftPinForest, torneTec.Common.Foundation.BasicDataStructureInterfaces.IForest<T> rightPinForest);
  }
}
