/*
 * Abstract change arguments for a generic object, exposing string predicates for property changes
 * and hierarchy changes that subclasses supply.
 */
namespace torneTec.Common.Foundation.BasicDataStructureInterfaces
{
    public abstract class GenericObjectChangedEventArgs
    {
        protected GenericObjectChangedEventArgs() {}
        public abstract IFunction<string, bool> PropertyChanged { get; }
        public abstract IFunction<string, bool> HierarchyChanged { get; }
    }
}
