/*
 * Keeps named categories, properties and types and turns them into a tree of properties that can
 * be shown for one object. Categories nest by parent name, with "" as the top level. Properties
 * hang under a category. Each category is also shown as a node of its own in the tree. Types get
 * properties per view and inherit them from super types. GetCompleteForest builds the whole
 * category tree lazily from these maps, and GetForestForType filters it for one type and view. The
 * interpreter commands fill the same maps from XML, so category and property assignments must run
 * before any command that reads them, such as AddCategoriesToType.
 */
using System;
using System.Xml;
using System.Collections.Generic;

using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;

using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.Containers {
	using SimpleInterpreter = torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter.SimpleInterpreter;

	/// <summary>
	/// As a functor it maps a view name and an instance of T to the filtered property forest for
	/// that instance's type. TypeFunctor must be set before Apply is called.
	/// </summary>
	public class PropertyManager<T> : IFunctor<string, T, IForest<IProperty<T, object>>> {
		public Functor<T, object> TypeFunctor { get; set;}
		/// <summary>
		/// Used only by the per-view dictionaries built in the constructor, so type lookups within
		/// a view go through this comparer.
		/// </summary>
		private IEqualityComparer<object> m_TypeEqualityComparer;

		#region properties and categories
		/// <summary>
		/// Maps each category name to the synthetic property that stands for it in the forest. Its
		/// reverse lookup turns a node back into its category name and yields null for ordinary
		/// properties.
		/// </summary>
		private ExtendedDictionaryInjective<string, IProperty<T, object>> m_CategoryRepresentation;
		/// <summary>
		/// Maps each sub-category to its parent name. GetRelatedBackward on it lists the
		/// sub-categories of a parent.
		/// </summary>
		private ExtendedDictionaryBiDir<string, string> m_ParentCategory = new ExtendedDictionaryBiDir<string, string>();
		/// <summary>
		/// Maps each property to the one category it sits in. Assigning a property again moves it
		/// rather than adding a second parent.
		/// </summary>
		private ExtendedDictionaryBiDir<IProperty<T, object>, string> m_PropertyCategory = new ExtendedDictionaryBiDir<IProperty<T, object>, string>();
		private ExtendedDictionaryBiDir<IProperty<T, object>, IProperty<T, object>> m_CompoundProperty = new ExtendedDictionaryBiDir<IProperty<T, object>, IProperty<T, object>>();

		/// <summary>
		/// A top-level category is just a sub-category of the empty name, which GetAllTopNodes uses
		/// as the root.
		/// </summary>
		public void AddCategory(string category) {
			AddSubCategory(category, "");
		}
		public void AddSubCategory(string subCategory, string parentCategory) {
			m_ParentCategory[subCategory] = parentCategory;
		}

		public void SetPropertyCategory(IProperty<T, object> prop, string category) {
			m_PropertyCategory[prop] = category;
		}
		/// <summary>
		/// Placing a property under "" makes it appear next to the top-level categories.
		/// </summary>
		public void SetTopProperty(IProperty<T, object> prop) {
			SetPropertyCategory(prop, "");
		}
		public void SetCompoundProperty(IProperty<T, object> simpleProp, IProperty<T, object> compoundProp) {
			m_CompoundProperty[simpleProp] = compoundProp;
		}
		#endregion

		#region properties for type and view
		/// <summary>
		/// Keyed first by view name and then by type object. The default functions set in the
		/// constructor supply the inner dictionaries and sets, so callers can index unseen keys
		/// directly.
		/// </summary>
		private ExtendedDictionary<string, ExtendedDictionary<object, Set<IProperty<T, object>>>> m_ViewProperties = new ExtendedDictionary<string, ExtendedDictionary<object, Set<IProperty<T, object>>>>();
		private Set<object> m_RegisteredTypes = new Set<object>();
		/// <summary>
		/// Maps a type to its direct super types. It is searched recursively when a property is
		/// checked against a type.
		/// </summary>
		private ExtendedDictionary<object, Set<object>> m_SuperTypes;

		public static readonly string AllViewsViewName = "All";

		public void AddSuperType(object subType, object superType) {
			// The default function supplies an empty set for a new subType, so the first call for
			// a type needs no setup.
			m_SuperTypes[subType].Add(superType);
			m_RegisteredTypes.Add(subType);
		}
		public void SetTypeProperty(IProperty<T, object> prop, object type, string view) {
			// Every property is recorded under its own view and also under "All". As a result,
			// querying the "All" view sees the union of all views.
			m_ViewProperties[view][type].Add(prop);
			m_ViewProperties[AllViewsViewName][type].Add(prop);
			m_RegisteredTypes.Add(type);
		}
		public bool IsRegisteredType(object type) {
			return m_RegisteredTypes.IsIn(type);
		}
		public bool IsRegisteredView(string view) {
			return m_ViewProperties.ContainsKey(view);
		}

		public IEnumerable<string> GetAllViews() {
			return m_ViewProperties.Keys;
		}
		/// <summary>
		/// The lambda calls GetAllViews each time the values are read, so views registered after
		/// this call still show up.
		/// </summary>
		public IType GetViewType() {
			SimpleType viewType = new SimpleType();
			Functor<IEnumerable<object>> viewsFunctor = new Functor<IEnumerable<object>>(
				() => {
					return WrapTypelessEnumerable<object>.Create(GetAllViews());
			});

			viewType.ValuesFunctor = viewsFunctor;

			return viewType;
		}
		#endregion

		#region strings and functors
		public string DefaultView { get; set;}
		public Functor<string, object> FindTypeFunctor { get; set;}
		public Functor<string, IProperty<T, object>> FindPropertyFunctor { get; set;}
		#endregion

		#region clean up
		/// <summary>
		/// Only the association maps are emptied. The functor properties and DefaultView keep their
		/// values.
		/// </summary>
		public void Clear() {
			m_CategoryRepresentation.Clear();
			m_CompoundProperty.Clear();
			m_ParentCategory.Clear();
			m_PropertyCategory.Clear();
			m_SuperTypes.Clear();
			m_ViewProperties.Clear();
		}
		#endregion

		#region constructors
		public PropertyManager(Functor<T, object> typeFunctor, IEqualityComparer<object> typeEquality) {
			TypeFunctor = typeFunctor;
			DefaultView = AllViewsViewName;
			m_TypeEqualityComparer = typeEquality;

			m_CategoryRepresentation = new ExtendedDictionaryInjective<string, IProperty<T, object>>();
			// With caching on, a category name gets the same representation object each time.
			// Reverse relies on that to map a forest node back to its name.
			m_CategoryRepresentation.SetDefaultFunction(new Functor<string, IProperty<T, object>>(CreateCategoryRepresentation));
			m_CategoryRepresentation.CacheCaculatedValue = true;

			// The super-type map is built with a null comparer instead of m_TypeEqualityComparer,
			// unlike the per-view type dictionaries below.
			m_SuperTypes = new ExtendedDictionary<object, Set<object>>((IEqualityComparer<object>)null);
			m_SuperTypes.SetDefaultFunction(new Functor<object, Set<object>>((object param0) => { return new Set<object>(); }));
			m_SuperTypes.CacheCaculatedValue = true;

			m_ViewProperties = new ExtendedDictionary<string, ExtendedDictionary<object, Set<IProperty<T, object>>>>();
			// Each new view gets its own type-to-property-set dictionary that uses the supplied
			// type comparer and creates empty sets for unseen types.
			m_ViewProperties.SetDefaultFunction(new Functor<string, ExtendedDictionary<object, Set<IProperty<T, object>>>>((string param0) =>  {
				ExtendedDictionary<object, Set<IProperty<T, object>>> returnField = new ExtendedDictionary<object, Set<IProperty<T, object>>>(m_TypeEqualityComparer);
				returnField.SetDefaultFunction(new Functor<object, Set<IProperty<T, object>>>((object type) => { return new Set<IProperty<T, object>>(); }));
				returnField.CacheCaculatedValue = true;
				return returnField;
			}));
			m_ViewProperties.CacheCaculatedValue = true;

		}
		#endregion


		#region private helper functions
		/// <summary>
		/// Example: if TypeFunctor maps a Car object to the type "Car", the result is
		/// GetForestForType(view, "Car").
		/// </summary>
		public IForest<IProperty<T, object>> Apply(string view, T t) {
			return GetForestForType(view, TypeFunctor.Invoke(t));
		}

		/// <summary>
		/// The complete forest is not copied. FilteredForest wraps it and asks the filter about
		/// each node, so later changes to the maps show through.
		/// </summary>
		public IForest<IProperty<T, object>> GetForestForType(string view, object type) {
			IForest<IProperty<T, object>> completeForest = GetCompleteForest();

			IProperty<IProperty<T, object>, bool> filter = GetIsPropertyOrCategoryOfTypeAndView(view, type, completeForest);

			FilteredForest<IProperty<T, object>> filteredForest = new FilteredForest<IProperty<T, object>>(completeForest, filter);
			return filteredForest;
		}
		public IForest<IProperty<T, object>> GetCompleteForest() {
			// Top nodes and children are both computed when enumerated, from the current contents
			// of the category and property maps.
			FunctorBasedForest<IProperty<T, object>> retVal = new FunctorBasedForest<IProperty<T, object>>(new Functor<IEnumerable<IProperty<T, object>>>(() => { return GetAllTopNodes(); }));
			retVal.ChildNodesFunctor = new Functor<IProperty<T, object>, IEnumerable<IProperty<T, object>>>((IProperty<T, object> prop) => { return GetAllChildren(prop); });
			return retVal;
		}

		private IProperty<T, object> CreateCategoryRepresentation(string category) {
			// A category node is a plain property whose only content is a "Caption" entry holding
			// the category name.
			SimpleProperty<T, object> retVal = SimpleProperty<T, object>.CreateWithDictionary();
			retVal.SetAdditionalInformation("Caption", category);
			return retVal;
		}
		private IEnumerable<IProperty<T, object>> GetAllTopNodes() {
			return GetAllChildren("");
		}
		/// <summary>
		/// Ordinary properties are leaves. Only a category node has children, namely those of the
		/// category it stands for.
		/// </summary>
		private IEnumerable<IProperty<T, object>> GetAllChildren(IProperty<T, object> prop) {
			string parent = m_CategoryRepresentation.Reverse(prop);
			if (parent == null) {
				return new EmptyEnumerable<IProperty<T, object>>();
			}

			return GetAllChildren(parent);
		}
		private IEnumerable<IProperty<T, object>> GetAllChildren(string cat) {
			// Sub-categories are looked up backward from the parent name and then mapped to their
			// cached representation nodes.
			IEnumerable<string> subCategories = m_ParentCategory.GetRelatedBackward(cat);
			IEnumerable<IProperty<T, object>> subCategoryEnum = new FunctorApplyEnumerable<string, IProperty<T, object>>(new Functor<string, IProperty<T, object>>(m_CategoryRepresentation.Apply), subCategories);

			IEnumerable<IProperty<T, object>> subPropertiesEnum = m_PropertyCategory.GetRelatedBackward(cat);
			// The result joins the category's direct properties with its sub-category nodes.
			IEnumerable<IProperty<T, object>> retVal = JoinEnumerables<IProperty<T, object>>.Create1(subPropertiesEnum, subCategoryEnum);

			return retVal;
		}

		/// <summary>
		/// A property counts as regular exactly when it is not one of the category representation
		/// nodes.
		/// </summary>
		private bool IsRegularProperty(IProperty<T, object> prop) {
			return m_CategoryRepresentation.Reverse(prop) == null;
		}
		/// <summary>
		/// Checks the type's own set for the view first, then each super type depth first. Example:
		/// if P is set for "Vehicle" in view "Detail" and "Car" has super type "Vehicle", then the
		/// call for "Car" misses P in Car's own set, recurses into "Vehicle", finds P there and
		/// returns true.
		/// </summary>
		private bool IsPropertyOfTypeAndViewRecursive(string view, object type, IProperty<T, object> prop) {
			Set<IProperty<T, object>> propSet = m_ViewProperties[view][type];
			if (propSet.IsIn(prop)) { return true; }

			foreach (object superType in m_SuperTypes[type]) {
				if (IsPropertyOfTypeAndViewRecursive(view, superType, prop)) { return true; }
			}
			return false;
		}

		private Bool3 IsPropertyOfTypeAndView(string view, object type, IProperty<T, object> prop) {
			// Category nodes are neither in nor out by themselves, so they report Unknown. Regular
			// properties get a definite true or false.
			if (!IsRegularProperty(prop)) { return Bool3.Unknown; }
			return new Bool3(IsPropertyOfTypeAndViewRecursive(view, type, prop));
		}

		/// <summary>
		/// Wraps the three-valued check as a getter-only property over forest nodes. The view and
		/// type are captured by the lambda.
		/// </summary>
		private IProperty<IProperty<T, object>, Bool3> GetIsPropertyOfTypeAndView(string view, object type) {
			SimpleProperty<IProperty<T, object>, Bool3> retVal = new SimpleProperty<IProperty<T, object>, Bool3>();
			retVal.SetGetterFunction(new Functor<IProperty<T, object>, Bool3>((IProperty<T, object> prop1) => {
				return IsPropertyOfTypeAndView(view, type, prop1);
			}));
			return retVal;
		}
		/// <summary>
		/// Category nodes are Unknown, and the first lambda tells them apart from definite answers.
		/// The other two turn a Bool3 into true only when it IsTrue. These lambdas and the forest
		/// are handed to InheritProperty to produce the boolean filter used by GetForestForType.
		/// </summary>
		private IProperty<IProperty<T, object>, bool> GetIsPropertyOrCategoryOfTypeAndView(string view, object type, IForest<IProperty<T, object>> forest) {
			IProperty<IProperty<T, object>, Bool3> inheritFromProperty = GetIsPropertyOfTypeAndView(view, type);
			InheritProperty<IProperty<T, object>, Bool3, bool> retVal = new InheritProperty<IProperty<T, object>, Bool3, bool>(
				inheritFromProperty,
				new Functor<IProperty<T, object>, Bool3, bool>((prop1, b) => { return !b.IsUnknown; }),
				forest,
				new Functor<IProperty<T, object>, Bool3, bool>((prop1, b) => { return b.IsTrue; }),
				new Functor<IProperty<T, object>, Bool3, bool>((prop1, b) => { return b.IsTrue; }),
				null
			);
			return retVal;
		}
		#endregion

		#region interpreter commands
		/// <summary>
		/// Returns a new interpreter that holds only the commands of this manager.
		/// </summary>
		public SimpleInterpreter GetDefaultInterpreter() {
			SimpleInterpreter retVal = new SimpleInterpreter();
			AddInterpreterCommands(retVal);
			return retVal;
		}
		/// <summary>
		/// Each command closes over this instance and sI, so commands registered on several
		/// interpreters all change the same maps.
		/// </summary>
		public void AddInterpreterCommands(SimpleInterpreter sI) {
			
			sI.AddInterpreterFunctor("ClearPropertyManager", InterpretClearPropertyManager(sI));
			sI.AddInterpreterFunctor("AddCategories", InterpretAddSubCategories(sI));
			sI.AddInterpreterFunctor("AddPropertiesToCategory", InterpretAddPropteriesToCategory(sI));
			sI.AddInterpreterFunctor("AddSuperTypesToType", InterpretAddSuperTypesToType(sI));
			sI.AddInterpreterFunctor("AddPropertiesToType", InterpretAddPropertiesToType(sI));
			sI.AddInterpreterFunctor("AddCategoriesToType", InterpretAddCategoriesToType(sI));
			sI.AddInterpreterFunctor("AddPropertiesToCompoundProperty", InterpretAddPropertiesToCompoundProperty(sI));
		}
		DocumentedCommand InterpretClearPropertyManager(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Clear the PropertyManager");
			retVal.LongDescription = "Clear all the association stored in the PropertyManager";
			retVal.SetReturn<PropertyManager<T>>("PropertyManager instance that was cleared", null);
			retVal.AddIndex("Property");

			// The node's content is ignored. Registered types are not touched, because Clear
			// leaves them alone.
			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				this.Clear();
				return this;
			});
			return retVal;
		}
		DocumentedCommand InterpretAddSubCategories(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Add sub-categories to a category");
			retVal.AddAttribute<string>("ParentCategory", "Name of parent category of the sub-categories (default is \"\")", null);
			retVal.AddPositionalArgument<string>("Name of sub-category to be added", null);
			retVal.SetReturn<string>("Name of parent category", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				// A missing ParentCategory attribute defaults to "", so the sub-categories become
				// top-level categories.
				string parentCategory = sI.GetStringAttribute(node, "ParentCategory", "");
				object[] allChildren = sI.GetInterpretAllChildren(node);
				// Children that do not interpret to a string are skipped without error.
				foreach (object obj in allChildren) {
					string subCategory = obj as string;
					if (subCategory != null) {
						AddSubCategory(subCategory, parentCategory);
					}
				}
				return parentCategory;
			});
			return retVal;
		}
		DocumentedCommand InterpretAddPropteriesToCategory(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Add properties to parent category");
			retVal.AddAttribute<string>("ParentCategory", "Name of parent category of the sub-categories (default is \"\")", null);
			retVal.AddPositionalArgument<IProperty<T, object>>("IProperty to be added to parent category", "IProperty to be added to parent category. If this is a string it is automatically translated into an IProperty using FindPropertyFunctor");
			retVal.SetReturn<string>("Name of parent category", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				string parentCategory = sI.GetStringAttribute(node, "ParentCategory", "");
				object[] allChildren = sI.GetInterpretAllChildren(node);
				foreach (object childObj in allChildren) {
					// Children may be properties or property names. Entries that cannot be
					// resolved come back null and are skipped.
					IProperty<T, object> prop = GetAsProperty(childObj, sI);
					if (prop != null) { SetPropertyCategory(prop, parentCategory); }
				}
				return parentCategory;
			});
			return retVal;
		}

		DocumentedCommand InterpretAddSuperTypesToType(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Add super types to a type");
			retVal.AddAttribute<string>("Subtype", "Name of type to add super types to", null);
			retVal.AddPositionalArgument<string>("Name of super type to add to type", null);
			retVal.SetReturn<string>("Subtype to which super types were added", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				string subType = sI.GetStringAttribute(node, "Subtype", null);
				// Unlike the category commands, this command has no default and fails when the
				// attribute is missing.
				if (subType == null) { throw new Exception("AddSuperTypesToType has no Subtype defined"); }
				object[] allChildren = sI.GetInterpretAllChildren(node);
				foreach (object childObj in allChildren) {
					// Each child is turned into a string, and that name is stored as the super
					// type. Type keys in this command are therefore strings, not the objects
					// returned by FindTypeFunctor.
					string superType = sI.ConvertToString(childObj);
					if (superType != null) {
						AddSuperType(subType, superType);
					}
				}
				return subType;
			});
			return retVal;
		}
		DocumentedCommand InterpretAddPropertiesToType(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Add IProperty instances to a type, view pair");
			retVal.AddAttribute<string>("View", "Name of view for which the IProperty instances are added to the type (if not specified the DefaultView)", null);
			retVal.AddAttribute<string>("TypeName", "Name of type to which the IProperty instances are added", null);
			retVal.AddPositionalArgument<IProperty<T, object>>("IProperty to be added to type, view pair", "IProperty to be added to type, view pair. If this is a string it is automatically translated into an IProperty using FindPropertyFunctor");
			retVal.SetReturn<string>("Type to which IProperty instances were added", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				// DefaultView is read when the command runs, so changing it after registration
				// still applies.
				string view = sI.GetStringAttribute(node, "View", DefaultView);
				string typeName = sI.GetStringAttribute(node, "TypeName", null);
				// FindTypeFunctor must be set before this command runs. A lookup that yields null
				// raises ExceptionBase carrying the type name.
				object type = this.FindTypeFunctor.Invoke(typeName);
				if (type == null) { throw new ExceptionBase("No type for name", (Exception)null, typeName); }
				object[] allChildren = sI.GetInterpretAllChildren(node);
				foreach (object childObj in allChildren) {
					IProperty<T, object> prop = GetAsProperty(childObj, sI);
					if (prop != null) {
						SetTypeProperty(prop, type, view); 
					}
				}
				// Returns the resolved type object, not the name.
				return type;
			});
			return retVal;
		}
		DocumentedCommand InterpretAddCategoriesToType(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Add add the IProperty instances that belong to a category to a type, view pair");
			retVal.AddAttribute<string>("View", "Name of view for which the IProperty instances are added to the type (if not specified the DefaultView)", null);
			retVal.AddAttribute<string>("TypeName", "Name of type to which the IProperty instances are added", null);
			retVal.AddPositionalArgument<string>("Category from which the IProperty instances to be added to type, view pair are taken", null);
			retVal.SetReturn<string>("Type to which IProperty instances were added", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				string view = sI.GetStringAttribute(node, "View", DefaultView);
				string typeName = sI.GetStringAttribute(node, "TypeName", null);
				object type = this.FindTypeFunctor.Invoke(typeName);
				if (type == null) { throw new ExceptionBase("No type for name", (Exception)null, typeName); }
				object[] allChildren = sI.GetInterpretAllChildren(node);
				foreach (object childObj in allChildren) {
					string category = sI.ConvertToString(childObj);
					if (category != null) {
						// Only properties placed directly in this category are added. Properties
						// in its sub-categories are not. Categories must therefore be filled
						// before this command runs.
						IEnumerable<IProperty<T, object>> props = m_PropertyCategory.Reverse(category);
						foreach (IProperty<T, object> prop in props) {
							SetTypeProperty(prop, type, view);
						}
					}
				}
				return type;
			});
			return retVal;
		}

		DocumentedCommand InterpretAddPropertiesToCompoundProperty(SimpleInterpreter sI) {
			DocumentedCommand retVal = new DocumentedCommand("Define a compound property, i.e. a property that itself consists of properties");
			retVal.AddAttribute<string>("CompoundProperty", "Name of compound property", null);
			retVal.AddPositionalArgument<IProperty<T, object>>("IProperty that belongs to the compound property", "IProperty to be added to type, view pair. If this is a string it is automatically translated into an IProperty using FindPropertyFunctor");
			retVal.SetReturn<IProperty<T, object>>("Compound property", null);
			retVal.AddIndex("Property");

			retVal.CommandFunctor = new Functor<XmlNode, object>((XmlNode node) => {
				string compoundPropertyName = sI.GetStringAttribute(node, "CompoundProperty", null);
				// The compound property is resolved by name through GetAsProperty, so it relies on
				// FindPropertyFunctor as well.
				IProperty<T, object> compoundProp = GetAsProperty(compoundPropertyName, sI);
				object[] allChildren = sI.GetInterpretAllChildren(node);
				foreach (object childObj in allChildren) {
					IProperty<T, object> prop = GetAsProperty(childObj, sI);
					if (prop != null) {
						// Each resolved child is mapped to the compound property. Assigning a
						// child again replaces its earlier compound property.
						SetCompoundProperty(prop, compoundProp);
					}
				}
				return compoundProp;
			});
			return retVal;
		}


		/// <summary>
		/// An IProperty is returned as is. A string is resolved through FindPropertyFunctor when
		/// one is set. Anything else, including null, yields null, which every caller here skips.
		/// </summary>
		IProperty<T, object> GetAsProperty(object obj, SimpleInterpreter sI) {
			IProperty<T, object> prop = obj as IProperty<T, object>;
			if (prop != null) { return prop; }
			string propName = obj as string;
			if ((propName != null) && (FindPropertyFunctor != null)) {
				return FindPropertyFunctor.Invoke(propName);
			}
			return null;
		}
		#endregion
	}

}
