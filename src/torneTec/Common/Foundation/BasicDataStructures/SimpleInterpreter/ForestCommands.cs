/*
 * Registers a family of XML-driven interpreter commands that each build an IForest (or
 * ILevelledForest) from the child nodes of one XML element. Each Get method assembles a
 * DocumentedCommand: descriptive metadata (roles, attributes, return type, index terms) plus a
 * CommandFunctor closure that captures the SimpleInterpreter. When the interpreter later runs the
 * command, the closure interprets every child node through sI, sorts the results by their Role
 * attribute or by position, converts them with the interpreter's converters and hands them to the
 * matching forest constructor. AddCommands must be called on an interpreter before scripts can use
 * these command names.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Reflection;
using System.Collections;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.LevelledForest;
using torneTec.Common.Foundation.BasicDataStructures.Property;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    public static class ForestCommands
    {
        #region AddCommands
        /// <summary>
        /// Registers fourteen single-type-parameter forest commands, each under the name produced
        /// by nameConverterFunctor, so a caller can add a prefix or suffix to every command name at
        /// once. Each Get method runs here, at registration time, building its DocumentedCommand
        /// once; only the CommandFunctor inside it runs later, once per interpreted XML node.
        /// </summary>
        public static void AddCommands<T>(SimpleInterpreter sI, Functor<String,String> nameConverterFunctor) {
        	// SimpleInterpreter methods
        	sI.AddInterpreterFunctor(nameConverterFunctor("CombineForests"),
        	                         GetCombineForestsInterpreterFunction<T>(sI));
        	// FilteredForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateFilteredForest"),
        	                         GetFilteredForestInterpreterFunction<T>(sI));
        	// FlattenedForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateFlattenedForest"),
        	                         GetFlattenedForestInterpreterFunction<T>(sI));
        	// DelayedForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateDelayedForest"),
        	                         GetDelayedForestInterpreterFunction<T>(sI));
        	// TieredLevelledForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateTieredLevelledForest"),
        	                         GetTieredLevelledForestInterpreterFunction<T>(sI));
        	// CacheForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateCacheForest"),
        	                         GetCacheForestInterpreterFunction<T>(sI));
        	// DispatchForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateDispatchForest"),
        	                         GetDispatchForestInterpreterFunction<T>(sI));
        	// FileSystemForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateFileSystemForest"),
        	                         GetFileSystemForestInterpreterFunction<T>(sI));
        	// FunctorBasedForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateFunctorBasedForest"),
        	                         GetFunctorBasedForestInterpreterFunction<T>(sI));
        	// GenericObjectForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateGenericObjectForest"),
        	                         GetGenericForestInterpreterFunction<T>(sI));
        	// ManipulateChildrenForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateManipulateChildrenForest"),
        	                         GetManipulateChildrenForestInterpreterFunction<T>(sI));
        	// RestrictForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateRestrictedForest"),
        	                         GetRestrictedForestInterpreterFunction<T>(sI));
        	// ObjectPropertiesForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateObjectPropertiesForest"),
        	                         GetObjectPropertiesForestInterpreterFunction<T>(sI));
        	// StoreTopNodesForest
        	sI.AddInterpreterFunctor(nameConverterFunctor("CreateStoreTopNodesForest"),
        	                         GetStoreTopNodesForestInterpreterFunction<T>(sI));
        }
        
        /// <summary>
        /// Separate overload because grouping needs a second type parameter R for the group key;
        /// callers wanting the group command must call this in addition to AddCommands&lt;T&gt;.
        /// </summary>
        public static void AddCommands<T,R>(SimpleInterpreter sI, Functor<String,String> nCF) {
        	// GroupChildrenForest
        	sI.AddInterpreterFunctor(nCF("CreateGroupChildrenForest"),
        	                         GetGroupChildrenForestDocumentedCommand<T,R>(sI));
        }
        #endregion
        
        #region CombineForests
        /// <summary>
        /// Builds the command that merges any number of child forests into one
        /// CombineForestsForest, with no roles involved.
        /// </summary>
        public static DocumentedCommand GetCombineForestsInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that combines multiple IForest");
			dCsrt.LongDescription = "Convert all children into IForest<" + typeof(T).ToString() + "> and combine them using CombineForestsForest.";
			dCsrt.SetReturn<IForest<T>>("IForest representing combination of all children", null);
			dCsrt.AddIndex("IForest","Creation");
			// Children are added in document order. A child whose conversion yields null is
			// skipped rather than failing the command, so zero usable children still yields an
			// empty combined forest, never null.
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				CombineForestsForest<T> forest = new CombineForestsForest<T>();
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					IForest<T> iForest = sI.ConvertToIForest<T>(cNode,cObj);
					if(iForest != null) {
						forest.AddForest(iForest);
					}
				}
				return forest;
			});
			return dCsrt;
        }
        #endregion
		#region FilteredForest
		/// <summary>
		/// Builds the command that wraps a forest so that it exposes only elements accepted by a
		/// boolean property; role parsing is shared with the flattened variant through
		/// ExtractForestAndFilter.
		/// </summary>
		public static DocumentedCommand GetFilteredForestInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that filters elements from a given IForest");
			dCsrt.AddRole<IForest<T>>("Forest","IForest to apply filter to", null);
			dCsrt.AddRole<IProperty<T,bool>>("FilterProperty","IProperty used to determine if an element belongs to the filtered IForest", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing sub forest of given forest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> forest;
        		IProperty<T,bool> filter;
				// When forest or filter is missing, the command returns whatever forest was found,
				// which may be null, without any filtering applied.
				if(!ExtractForestAndFilter(sI,node,out forest,out filter)) {
					return forest;
				}
				return new FilteredForest<T>(forest,filter);
			});
			return dCsrt;
		}
		#endregion
		#region FlattenedForest
		/// <summary>
		/// Same inputs and role parsing as the filtered command, but constructs a FlattenedForest,
		/// whose description says rejected levels may be collapsed so that accepted descendants
		/// move up.
		/// </summary>
		public static DocumentedCommand GetFlattenedForestInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that filters elements from a given IForest and flattens hierarchy if necessary");
			dCsrt.AddRole<IForest<T>>("Forest","IForest to apply filter to", null);
			dCsrt.AddRole<IProperty<T,bool>>("FilterProperty","IProperty used to determine if an element belongs to the filtered IForest", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing flattened sub forest of given forest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> forest;
        		IProperty<T,bool> filter;
				// As in the filtered command, incomplete input returns the unwrapped forest or
				// null instead of a FlattenedForest.
				if(!ExtractForestAndFilter(sI,node,out forest,out filter)) {
					return forest;
				}
				FlattenedForest<T> returnForest = new FlattenedForest<T>(forest,filter);
				return returnForest;
			});
			return dCsrt;
		}
		#endregion
        #region DelayedForest
        /// <summary>
        /// Builds the command that wraps a forest with an artificial per-call delay, read from the
        /// CallDelayTicks attribute of the command node.
        /// </summary>
        public static DocumentedCommand GetDelayedForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that behaves like given IForest with delay");
        	dCsrt.AddAttribute<int>("CallDelayTicks","Number of ticks every call is delayed", null);
			dCsrt.AddRole<IForest<T>>("Forest","IForest to apply delay to", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing given forest but with delayed operations", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> forest = null;
        		// Every child is converted and the result overwrites forest, so only the last
        		// child counts; if that last child converts to null, the command returns null even
        		// when earlier children were valid forests.
        		foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					forest = sI.ConvertToIForest<T>(cNode,cObj);
        		}
        		if(forest == null) {
        			return null;
        		}
        		else {
        			// The attribute is taken as TimeSpan ticks of 100 nanoseconds, so
        			// CallDelayTicks="10000" gives a 1 ms delay per call, and a missing attribute
        			// gives 0, i.e. no delay.
        			return new DelayedForest<T>(forest) {
        				CallDelay = new TimeSpan(sI.GetIntAttribute(node,"CallDelayTicks",0))
			    	};
        		}
			});
			return dCsrt;
        }
        #endregion
        #region TieredLevelledForest
        /// <summary>
        /// Builds the command that stacks child forests as levels of a TieredLevelledForest.
        /// </summary>
        public static DocumentedCommand GetTieredLevelledForestInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create ILevelledForest where every level is defined by an IForest");
			dCsrt.LongDescription = "Every child is interpreted as IForest<" + typeof(T).ToString() + ">. The n-th child represents the n-th tier of the created levelled forest.";
			dCsrt.SetReturn<ILevelledForest<T>>("ILevelledForest representing combination of IForests in tiers", null);
			dCsrt.AddIndex("ILevelledForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				TieredLevelledForest<T> forest = new TieredLevelledForest<T>();
				// Children are added as levels in document order, so the first child is level 0,
				// the second level 1, and so on. A single child that converts to null aborts the
				// whole command with null, unlike CombineForests, which skips such children.
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					IForest<T> iForest = sI.ConvertToIForest<T>(cNode,cObj);
					if(iForest == null) {
						return null;
					}
					forest.AddLevel(iForest);
				}
				return forest;
			});
			return dCsrt;
        }
        #endregion
        #region CacheForest
        /// <summary>
        /// Builds the command that wraps a forest in a CacheForest, optionally with a custom
        /// equality comparer for the cached nodes.
        /// </summary>
        public static DocumentedCommand GetCacheForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that behaves like given IForest but caches it");
			dCsrt.AddRole<IForest<T>>("Forest","IForest to cache", null);
			dCsrt.AddRole<IEqualityComparer<T>>("EqualityComparer","Equality comparer for nodes", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing cached given forest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> forest = null;
				IEqualityComparer<T> equalityComparer = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					// Only the role EqualityComparer is singled out; any other role, or a child
					// without a role, is treated as the forest, with the last such child winning.
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "EqualityComparer": {
							// A plain type test with no conversion, so an object that is not an
							// IEqualityComparer<T> leaves the comparer null, and a null comparer
							// is passed on to CacheForest as is.
							equalityComparer = cObj as IEqualityComparer<T>;
							break;
						}
						default: {
							forest = sI.ConvertToIForest<T>(cNode,cObj);
							break;
						}
					}
				}
				if(forest == null) {
					return null;
				}
				return new CacheForest<T>(forest,equalityComparer);
			});
			return dCsrt;
        }
        #endregion
        #region DispatchForest
        /// <summary>
        /// Builds the command that creates a DispatchForest from a functor mapping each element to
        /// the forest responsible for it.
        /// </summary>
        public static DocumentedCommand GetDispatchForestInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create IForest that dispatches to IForest");
			dCsrt.AddRole<Functor<T,IForest<T>>>("Dispatcher","Functor used to dispatch to IForests", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing dispatched forest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				Functor<T,IForest<T>> dispatcher = null;
				// Roles are ignored here: each child is converted to a dispatcher functor and the
				// last one replaces any earlier one, so only the final child matters.
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					dispatcher = sI.ConvertToFunctor<T,IForest<T>>(cNode,cObj);
				}
				if(dispatcher == null) {
					return null;
				}
				return new DispatchForest<T>(dispatcher);
			});
			return dCsrt;
        }
        #endregion
        #region FileSystemForest
        /// <summary>
        /// Builds the command that exposes the file system as a forest, choosing between
        /// files-and-directories and directories only.
        /// </summary>
        public static DocumentedCommand GetFileSystemForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest representing the file system");
        	dCsrt.AddArgument<String>("SearchPattern","Pattern used to determine which files and directories are included (default '*')", null);
			dCsrt.AddAttribute<bool>("DirectoryForest","If true only directories, no files are included (default false)", null);
			dCsrt.AddRole<IEnumerable<T>>("TopNodes","Top nodes of created IForest", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing cached given forest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IEnumerable<T> topNodes = null;
				// The search pattern can come from the SearchPattern attribute or from a child
				// with role SearchPattern; because the child is read after the attribute, a child
				// value replaces the attribute value. Without either, null is passed on to
				// FileSystemForest.
				String searchPattern = sI.GetStringAttribute(node,"SearchPattern",null);
				bool directoryForest = sI.GetBoolAttribute(node,"DirectoryForest",false);
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "SearchPattern": {
							searchPattern = sI.ConvertToString(cObj);
							break;
						}
						default: {
							// Any child not marked SearchPattern is taken as the top-node source,
							// the last one winning; with no such child topNodes stays null and is
							// passed on unchanged.
							topNodes = sI.ConvertToIEnumerable<T>(cNode,cObj);
							break;
						}
					}
				}
				IForest<T> ret;
				// DirectoryForest is read only from the attribute, not from child nodes, and
				// defaults to false, which selects FileSystemForest.Create.
				if(directoryForest) {
					ret = FileSystemForest.DirectoryForest<T>(topNodes,searchPattern);
				} else {
					ret = FileSystemForest.Create<T>(topNodes,searchPattern);
				}
				return ret;
			});
			return dCsrt;
        }
        #endregion
        #region FunctorBasedForest
        /// <summary>
        /// Builds the command that defines a forest entirely through three functors: top nodes,
        /// children of a node, and a leaf test.
        /// </summary>
        public static DocumentedCommand GetFunctorBasedForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest based on functors");
        	dCsrt.AddRole<Functor<IEnumerable<T>>>("TopNodesFunctor","Functor used to determine the TopNodes", null);
        	dCsrt.AddRole<Functor<T,IEnumerable<T>>>("ChildNodesFunctor","Functor used to determine the TopNodes", null);
        	dCsrt.AddRole<Functor<T,bool>>("IsLeafFunctor","Functor used to determine the TopNodes", null);
			dCsrt.SetReturn<IForest<T>>("IForest based on functors", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				Functor<IEnumerable<T>> topNodesFunctor = null;
				Functor<T,IEnumerable<T>> childNodesFunctor = null;
				Functor<T,bool> isLeafFunctor = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					// Children with an unrecognised role or no role are still interpreted, so any
					// side effects of interpreting them still happen, but their results are
					// discarded.
					switch(role) {
						case "TopNodesFunctor": {
							topNodesFunctor = sI.ConvertToFunctor<IEnumerable<T>>(cNode,cObj);
							break;
						}
						case "ChildNodesFunctor": {
							childNodesFunctor = sI.ConvertToFunctor<T,IEnumerable<T>>(cNode,cObj);
							break;
						}
						case "IsLeafFunctor": {
							isLeafFunctor = sI.ConvertToFunctorToBool<T>(cNode,cObj);
							break;
						}
					}
				}
				// Missing functors stay null and are passed to FunctorBasedForest as is; the
				// constructor receives only the top-node functor, the other two are set as
				// properties afterwards.
				return new FunctorBasedForest<T>(topNodesFunctor) {
					ChildNodesFunctor = childNodesFunctor,
					IsLeafFunctor = isLeafFunctor
				};
			});
			return dCsrt;
        }
        #endregion
        #region GenericObjectForest
       	/// <summary>
       	/// Builds the command that creates a GenericObjectForest from a hierarchy name plus an
       	/// open-ended list of extra arguments.
       	/// </summary>
       	public static DocumentedCommand GetGenericForestInterpreterFunction<T>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create GenericObjectForest");
        	dCsrt.AddArgument<String>("HierarchyName","Name of hierarchy used to calculate the forest information", null);
        	dCsrt.AddMultiRole<object>(null,"Additional argument passed", null);
			dCsrt.SetReturn<IForest<T>>("IForest based on GenericObjectForest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				// The hierarchy name follows the same attribute-then-child-override pattern as
				// SearchPattern, so a child with role HierarchyName replaces the attribute.
				String hName = sI.GetStringAttribute(node,"HierarchyName",null);
				List<object> args = new List<object>();
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "HierarchyName": {
							hName = sI.ConvertToString(cObj);
							break;
						}
						default: {
							// Every other child result, whatever its role and including null
							// results, is appended in document order, so argument positions follow
							// the XML order of those children.
							args.Add(cObj);
							break;
						}
					}
				}
				GenericObjectForest<T> ret = new GenericObjectForest<T>(hName,args);
				return ret;
			});
			return dCsrt;
        }
        #endregion
        #region ManipulateChildrenForest
        /// <summary>
        /// Builds the command that wraps a base forest and rewrites the child enumerables it
        /// produces through a transform functor, with an optional leaf test.
        /// </summary>
        public static DocumentedCommand GetManipulateChildrenForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest based on IForest by manipulating result enumerables");
        	dCsrt.AddRole<IForest<T>>("BaseForest","Base forest to transform", null);
        	dCsrt.AddRole<Functor<IEnumerable<T>,IEnumerable<T>>>("TransformEnumerableFunctor","Functor used to transform enumerables", null);
        	dCsrt.AddRole<Functor<T,bool>>("IsLeafFunctor","Functor used to determine the TopNodes", null);
			dCsrt.SetReturn<IForest<T>>("IForest transforming a given IForest", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> baseForest = null;
				Functor<IEnumerable<T>,IEnumerable<T>> transform = null;
				Functor<T,bool> isLeaf = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "BaseForest": {
							baseForest = sI.ConvertToIForest<T>(cNode,cObj);
							break;
						}
						case "TransformEnumerableFunctor": {
							transform = sI.ConvertToFunctor<IEnumerable<T>,IEnumerable<T>>(cNode,cObj);
							break;
						}
						case "IsLeafFunctor": {
							isLeaf = sI.ConvertToFunctorToBool<T>(cNode,cObj);
							break;
						}
					}
				}
				// Each of the three inputs may be null if its role was absent or its conversion
				// failed; all three are passed to ManipulateChildrenForest unchanged.
				return new ManipulateChildrenForest<T>(baseForest) {
					EnumerableFunctor = transform,
					IsLeafFunctor = isLeaf
				};
			});
			return dCsrt;
        }
        #endregion
        #region RestrictedForest
        /// <summary>
        /// Builds the command that makes chosen elements of a base forest report no children, as
        /// spelled out in the long description.
        /// </summary>
        public static DocumentedCommand GetRestrictedForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest based on IForest by restricting elements that have children");
        	dCsrt.LongDescription = "For the returned IForest f, f.Children(t) first uses r=RestrictProperty(t) to determine, if t has any children. If r==false then f.Children(t) returns an empty enumerable. Otherwise "
				                   +"it returns BaseForest.Children(t).";
			dCsrt.AddRole<IForest<T>>("BaseForest","Base forest to restrict", null);
			dCsrt.AddRole<IProperty<T,bool>>("RestrictProperty","IProperty used to determine if an element has no children or has the children of BaseForest", null);
			dCsrt.AddArgument<bool>("Invert","If true the meaning of RestrictProperty is inverted", null);
			dCsrt.SetReturn<IForest<T>>("IForest based on BaseForest with more elements having no children", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> baseForest = null;
				IProperty<T,bool> restrictProperty = null;
				// Invert can be set by attribute and then overridden by a child with role Invert,
				// since child nodes are read after the attribute.
				bool invert = sI.GetBoolAttribute(node,"Invert",false);
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "BaseForest": {
							baseForest = sI.ConvertToIForest<T>(cNode,cObj);
							break;
						}
						case "RestrictProperty": {
							restrictProperty = sI.ConvertToIPropertyToBool<T>(cNode,cObj);
							break;
						}
						case "Invert": {
							invert = sI.ConvertToBool(cObj);
							break;
						}
					}
				}
				// Construction, including any handling of null inputs, is left to ForestCreator;
				// this command does no checks of its own.
				return ForestCreator.CreateRestrictedForest(baseForest, restrictProperty, invert);
			});
			return dCsrt;
        }
        #endregion
        #region FilterForestByProperty
        /// <summary>
        /// Shared role parser for the filtered and flattened commands: fills the forest and the
        /// boolean filter from the child nodes and returns true only when both are non-null. Both
        /// out values are always assigned, so a caller can return the partial forest on failure.
        /// </summary>
        private static bool ExtractForestAndFilter<T>(SimpleInterpreter sI,
                                                      XmlNode node,
                                                      out IForest<T> forest,
                                                      out IProperty<T,bool> filter)
		{
			forest = null;
			filter = null;
			// Children are processed in order and later valid values replace earlier ones, while
			// invalid ones leave the previous value in place, so the last valid Forest and the
			// last convertible FilterProperty win.
			foreach(XmlNode cNode in node.ChildNodes) {
				object cObj = sI.Interpret(cNode);
				string role;
				// Unlike the other commands, this parser tests for the Role attribute explicitly,
				// because children without a role have their own rule further down.
				if(sI.HasAttribute(cNode,"Role",out role)) {
					switch(role) {
						case "Forest": {
							// A Forest-role child must already be an IForest<T>; no
							// ConvertToIForest is attempted. A mismatch moves on to the next
							// child, keeping any forest found earlier.
							IForest<T> cForest = cObj as IForest<T>;
							if(cForest == null) {
								continue;
							}
							forest = cForest;
							break;
						}
						case "FilterProperty":
						{
                            // The filter is resolved in three steps: a direct IProperty<T,bool>,
                            // then an IProperty<T,object> adapted to bool, then the interpreter's
                            // general bool-property converter as the last resort.
                            IProperty<T, bool> boolPropFilter = cObj as IProperty<T, bool>;
                            if (boolPropFilter == null)
                            {
                                IProperty<T, object> objPropFilter = cObj as IProperty<T, object>;
                                if (objPropFilter != null)
                                {
                                    // The object-valued property becomes the inner stage and a
                                    // bool-mapping functor the outer stage, so the filter value of
                                    // t is the mapping applied to the object property's value for
                                    // t.
                                    ConcatProperties<T, object, bool> boolPropFromObjProp = new ConcatProperties<T, object, bool>();
                                    boolPropFromObjProp.SetInnerProperty(objPropFilter);

                                    // The mapping options are read from the FilterProperty child
                                    // node, not the command node: FilterDefaultBoolValue defaults
                                    // to true and FilterInvert defaults to false.
                                    boolPropFromObjProp.SetOuterFunction(
                                        sI.MapToBoolFunctor(sI.GetBoolAttribute(cNode, "FilterDefaultBoolValue", true),
                                                            sI.GetBoolAttribute(cNode, "FilterInvert", false)));

                                    boolPropFilter = boolPropFromObjProp;
                                }
                            }
                            if (boolPropFilter == null)
                            {
                                boolPropFilter = sI.ConvertToIPropertyToBool<T>(cNode, cObj);
                            }
                            // A failed conversion does not clear a filter found by an earlier
                            // FilterProperty child.
                            if (boolPropFilter != null)
							{
								filter = boolPropFilter;	
							}
							break;
						}
					}
				} else {
					// A child without a Role attribute counts as a forest if it is already an
					// IForest<T>, with no conversion; other roleless results are ignored and can
					// never supply the filter.
					IForest<T> cForest = cObj as IForest<T>;
					if(cForest != null) {
						forest = cForest;
					}
				}
			}
			return (forest != null && filter != null);
		}
		#endregion
		#region ObjectPropertiesForest
		/// <summary>
		/// Builds the command that creates an ObjectPropertiesForest from .NET properties selected
		/// by BindingFlags, with optional functors for turning elements into objects and properties
		/// back into nodes.
		/// </summary>
		public static DocumentedCommand GetObjectPropertiesForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest based on .NET properties");
        	dCsrt.AddArgument<BindingFlags>("BindingFlags","Binding flags for relevant .NET properties", null);
        	dCsrt.AddRole<Functor<T,object>>("GetAsObjectFunctor","", null);
        	dCsrt.AddRole<Functor<T,object,PropertyInfo,T>>("GetAsNodeFunctor","", null);
			dCsrt.SetReturn<IForest<T>>("IForest representing .NET property hierarchy", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				// With no attribute and no BindingFlags child, public instance properties are
				// used.
				BindingFlags flags = BindingFlags.Instance | BindingFlags.Public;
				string strFlags = sI.GetStringAttribute(node,"BindingFlags",null);
				if(strFlags != null) {
					// Enum.Parse accepts a single flag name or a comma-separated list, such as
					// "Instance, NonPublic", which combines to Instance|NonPublic; an unknown name
					// throws an ArgumentException from Enum.Parse.
					flags = (BindingFlags)Enum.Parse(typeof(BindingFlags),strFlags);
				}
				Functor<T,object> getAsObjectFunctor = null;
				Functor<T,object,PropertyInfo,T> getAsNodeFunctor = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						case "BindingFlags": {
							// A BindingFlags child replaces the attribute value. The result is
							// unboxed directly, so the child must evaluate to a BindingFlags
							// value; anything else throws an InvalidCastException.
							flags = (BindingFlags)cObj;
							break;
						}
						case "GetAsObjectFunctor": {
							getAsObjectFunctor = sI.ConvertToFunctor<T,object>(cNode,cObj);
							break;
						}
						case "GetAsNodeFunctor": {
							// Unlike GetAsObjectFunctor, this role is only type-tested, not
							// converted, so only an object that is already a functor of exactly
							// this signature is accepted.
							getAsNodeFunctor = cObj as Functor<T,object,PropertyInfo,T>;
							break;
						}
					}
				}
				ObjectPropertiesForest<T> ret = new ObjectPropertiesForest<T>(flags);
				// The functors are assigned only when present, so ObjectPropertiesForest keeps its
				// own defaults for any role that was missing or failed to convert.
				if(getAsObjectFunctor != null) {
					ret.GetAsObjectFunctor = getAsObjectFunctor;
				}
				if(getAsNodeFunctor != null) {
					ret.GetAsNodeFunctor = getAsNodeFunctor;
				}
				return ret;
			});
			return dCsrt;
		}
		#endregion
		#region StoreTopNodesForest
		/// <summary>
		/// Builds the command that creates a forest holding a fixed set of top nodes from the child
		/// with role TopNodes.
		/// </summary>
		public static DocumentedCommand GetStoreTopNodesForestInterpreterFunction<T>(SimpleInterpreter sI) {
        	DocumentedCommand dCsrt = new DocumentedCommand("Create IForest storing top nodes");
        	dCsrt.AddRole<IEnumerable<T>>("TopNodes","Top nodes to store in forest", null);
			dCsrt.SetReturn<IForest<T>>("IForest storing top nodes", null);
			dCsrt.AddIndex("IForest","Creation");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IEnumerable<T> topNodes = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					switch(role) {
						// Only the TopNodes role is read; other children are interpreted and
						// discarded, and with no TopNodes child the base class receives null.
						case "TopNodes": {
							topNodes = sI.ConvertToIEnumerable<T>(cNode,cObj);
							break;
						}
					}
				}
				StoreTopNodesEnumerableForestBase<T> ret = new StoreTopNodesEnumerableForestBase<T>(topNodes);
				return ret;
			});
			return dCsrt;
		}
		#endregion
        #region GroupChildrenForest
		/// <summary>
		/// Builds the command that regroups the children of a base forest by the value of a group
		/// property, with functors that create group nodes, list their children and recognise them.
		/// </summary>
		public static DocumentedCommand GetGroupChildrenForestDocumentedCommand<T,R>(SimpleInterpreter sI) {
			DocumentedCommand dCsrt = new DocumentedCommand("Create IForest grouping children of a BaseForest");
			dCsrt.AddRole<IForest<T>>("BaseForest","Forest the children of which will be grouped", null);
			dCsrt.AddRole<IProperty<T,R>>("GroupProperty","Property used to determine the grouping of children", null);
			dCsrt.AddRole<IEqualityComparer<R>>("GroupEquality","Equality comparer used to determine if group values are equal", null);
			dCsrt.AddRole<Functor<T,IEnumerable<T>,R,T>>("CreateGroupInstanceFunctor","Functor used to create a group instance", null);
			dCsrt.AddRole<Functor<IForest<T>,T,IEnumerable<T>>>("GroupInstanceChildrenFunctor","Functor used to determine the children of a group instance", null);
			dCsrt.AddRole<Functor<T,bool>>("IsGroupInstanceFunctor","Functor used to determine if an element is a group instance", null);
			dCsrt.SetReturn<IForest<T>>("IForest grouping children of BaseForest", null);
			dCsrt.AddIndex("Creation","IForest","Group");
			dCsrt.CommandFunctor = new Functor<XmlNode,object>(node => {
				IForest<T> baseForest = null;
				IProperty<T, R> groupProperty = null;
				IEqualityComparer<R> groupEquality = null;
				Functor<T,IEnumerable<T>,R,T> createGroupInstanceFunctor = null;
				Functor<IForest<T>, T, IEnumerable<T>> groupInstanceChildrenFunctor = null;
				Functor<T,bool> isGroupInstanceFunctor = null;
				foreach(XmlNode cNode in node.ChildNodes) {
					object cObj = sI.Interpret(cNode);
					string role = sI.GetRoleAttribute(cNode);
					// Forest, property and IsGroupInstance inputs go through interpreter
					// converters, while GroupEquality, CreateGroupInstanceFunctor and
					// GroupInstanceChildrenFunctor are only type-tested with as, so those three
					// must already have the exact generic type or they stay null.
					switch(role) {
						case "BaseForest": {
							baseForest = sI.ConvertToIForest<T>(cNode, cObj);
							break;
						}
						case "GroupProperty": {
							groupProperty = sI.ConvertToIProperty<T, R>(cNode, cObj);
							break;
						}
						case "GroupEquality": {
							groupEquality = cObj as IEqualityComparer<R>;
							break;
						}
						case "CreateGroupInstanceFunctor": {
							createGroupInstanceFunctor = cObj as Functor<T,IEnumerable<T>,R,T>;
							break;
						}
						case "GroupInstanceChildrenFunctor": {
							groupInstanceChildrenFunctor = cObj as Functor<IForest<T>, T, IEnumerable<T>>;
							break;
						}
						case "IsGroupInstanceFunctor": {
							isGroupInstanceFunctor = sI.ConvertToFunctorToBool<T>(cNode, cObj);
							break;
						}
					}
				}
				// All six values, any of which may be null, are handed to ForestCreator, which
				// decides how missing parts are treated.
				return ForestCreator.CreateGroupChildrenForest(baseForest, groupProperty, groupEquality, 
				                                               createGroupInstanceFunctor, groupInstanceChildrenFunctor, isGroupInstanceFunctor);
			});
			return dCsrt;
		}
		#endregion
    }
}
