/*
 * Presents IGenericObject items as a forest whose children come from GetChildren1, called with a
 * fixed hierarchy name and argument list. Every node whose children are requested gets its Changed
 * event hooked through an ExposedObjectsManager. The first change on any hooked node unhooks them
 * all and raises a forest-changed event with null arguments. Nodes are hooked again only as their
 * children are read anew.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.Forest
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using torneTec.Common.Foundation.BasicDataStructures.Misc;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
    using torneTec.Common.Foundation.BasicDataStructureInterfaces;

    /// <summary>
    /// Forest of a given hierarchy name for the IGenericObject objects an values.
    /// </summary>
    public class GenericObjectForest<T> : BasicForest<T> {
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="hierarchyName"></param>
        /// <param name="addArgs"></param>
        public GenericObjectForest(string hierarchyName, System.Collections.IList addArgs) {
            this.m_HierarchyName = hierarchyName;
            this.m_AddArgs = addArgs;
            m_ExposedObjectsManager = new ExposedObjectsManager<IGenericObject>();
            // The manager calls these two back to attach and detach the change handler on each
            // object it exposes or unexposes.
            m_ExposedObjectsManager.ExposeFunctor = Expose;
            m_ExposedObjectsManager.UnExposeFunctor = UnExpose;
        }

        private string m_HierarchyName;
        private System.Collections.IList m_AddArgs;
        private ExposedObjectsManager<IGenericObject> m_ExposedObjectsManager;

        /// <summary>
        /// Children function to match the interface.
        /// </summary>
        public override IEnumerable<T> Children(T t) {
            IGenericObject o = t as IGenericObject;
            // Items that are not IGenericObject, null included, are treated as leaves with no
            // children.
            if (o == null) {
                return new torneTec.Common.Foundation.BasicDataStructures.Enumerable.EmptyEnumerable<T>();
            }
            // Hooks the node before its children are read, so a later change to it invalidates
            // what this call returns.
            m_ExposedObjectsManager.Expose(o);


            return WrapTypelessEnumerable<T>.Create(o.GetChildren1(m_HierarchyName, m_AddArgs));
        }

        private void Expose(IGenericObject gO) {
            gO.Changed += GenericObjectChangedEventHandler;
        }

        private void UnExpose(IGenericObject gO) {
            gO.Changed -= GenericObjectChangedEventHandler;
        }
       
        private void GenericObjectChangedEventHandler(object sender, GenericObjectChangedEventArgs eA) {
            // Unhooking everything first means further changes raise no events until children are
            // requested again and nodes are re-exposed.
            this.m_ExposedObjectsManager.UnExposeAll();
            this.RaiseEvent((ForestChangedEventArgs<T>)null);
        }
    }
}
