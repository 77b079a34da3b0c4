/*
 * Keeps static localization tables that map a prop name and a key tuple of (object, static
 * environment, dynamic environment) to a functor that builds the localized value. Initialize
 * creates the outer table with default functions: an unknown prop gets a fresh inner dictionary,
 * and an unknown tuple falls back to the same tuple shortened by one element until the empty
 * tuple, which yields ConcatStrings. DoLocalize is then installed as Localization.LocalizeFunctor
 * and runs every lookup through that chain. Entries come from the AddLocalization methods or from
 * the XML interpreter commands registered by AddLocalizationCommands, for example when
 * Localization.xml in the startup folder is read. Named ResourceManager instances are kept in a
 * separate table used by the Localize and ResourceValue commands.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using System.Resources;
using System.Xml;
using System.IO;
using System.Collections;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Function;
using torneTec.Common.Foundation.FundamentalTypes;
using System.Windows.Forms;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructures;
namespace torneTec.Common.Foundation.BasicDataStructures.Misc {
    using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;

	public static class LocalizationImpl {

        /// <summary>
        /// Attribute names shared by the commands; Localize1 skips Object, staticEnv and dynEnv and
        /// treats every other attribute on its node as a prop name.
        /// </summary>
        public const string ObjectName = "Object";
        public const string StaticEnvName = "staticEnv";
        public const string DynEnvName = "dynEnv";
        public const string PropName = "Prop";
        /// <summary>
        /// Named resource managers; this table is static, so it outlives each interpreter instance,
        /// and Clear does not touch it.
        /// </summary>
        private static ExtendedDictionary<string, ResourceManager> s_ResourceManagers =
            new ExtendedDictionary<string, ResourceManager>();
        /// <summary>
        /// Type.GetType returns null for a name it cannot resolve, so an unknown type registers
        /// nothing and raises no error; a repeated name replaces the earlier manager.
        /// </summary>
        private static void CreateResourceManager(string name, string resourceTypeName) {
            Type resourceType = System.Type.GetType(resourceTypeName);
            if (resourceType == null)
                return;
            ResourceManager resourceManager = new ResourceManager(resourceType);
            s_ResourceManagers[name] = resourceManager;
        }

        private static ResourceManager GetResourceManager(string name) {
            ResourceManager resourceManager = s_ResourceManagers[name];
            return resourceManager;
        }

        /// <summary>
        /// Returns null when GetResourceManager gives null for the name; otherwise returns whatever
        /// ResourceManager.GetObject yields for resourceName.
        /// </summary>
        private static object GetResource(string resourceManagerName,
            string resourceName) {
            ResourceManager resourceManager = GetResourceManager(resourceManagerName);
            if (resourceManager == null)
                return null;
            return resourceManager.GetObject(resourceName);
        }

        /// <summary>
        /// Default localization: the text of v followed by each argument, for example v "Saved ",
        /// args ["3", " files"] gives "Saved 3 files". A null v or null argument adds nothing, and
        /// an empty args list returns just v as a string.
        /// </summary>
        public static object ConcatStrings(object v, IList args) {
            StringBuilder builder = new StringBuilder();
            builder.Append(v);
            foreach (object o in args) {
                builder.Append(o);
            }
            return builder.ToString();

        }

        #region Localization

        /// <summary>
        /// Outer key is the prop name, inner key is the tuple; it stays null until Initialize, so
        /// Clear, AddLocalization and DoLocalize need Initialize first.
        /// </summary>
        private static ExtendedDictionary<string,
            ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>> s_Localization = null;

        public static void Initialize() {
            // A second call returns here, so entries already added are kept.
            if (s_Localization != null)
                return;
            s_Localization = new ExtendedDictionary<string,
        ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>>();
            s_Localization.SetDefaultFunction( (string d1) => {
                    ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>
                    lD = new  ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>();
            // Fallback for a tuple with no entry: look up the tuple one element shorter. For
            // ("Save", "Menu", "Edit") the lookups go to ("Save", "Menu"), then ("Save"), then the
            // empty tuple; an entry stored under the empty tuple is found there, otherwise the
            // empty-tuple case returns ConcatStrings.
            lD.SetDefaultFunction((NTuple<object> t) => {
                if (t.Count == 0)
                    return new Functor<object, IList, object>(ConcatStrings);
                NTuple<object> newT = new NTuple<object>(
                    t.ValueList, 
                    t.Count - 1);
                return lD[newT];}
                );
            return lD;
            });
            
            
            // AddLocalization writes through s_Localization[prop][t], so an entry lasts only if
            // the inner dictionary made for a new prop is the one kept in the table.
            s_Localization.CacheCaculatedValue = true;
            Localization.LocalizeFunctor = DoLocalize;
        }
        /// <summary>
        /// Drops every prop, including dictionaries installed by SetPropLocalizationDictionary;
        /// props used later get fresh inner dictionaries from the default function.
        /// </summary>
        public static void Clear() {
            s_Localization.Clear();
        }
        public static void AddLocalization(object v, string staticEnv, string dynEnv, string prop,  object lV) {
            // NTuple.Create builds the key the same way DoLocalize does, unlike CreateNTuple,
            // which stops at the first null.
            NTuple<object> t = NTuple<object>.Create(v, staticEnv, dynEnv);
            AddLocalization(t, prop, lV);
        }
        public static void AddLocalization(NTuple<object> t, string prop, object lV) {
            // The stored functor ignores the object passed at lookup and returns lV followed by
            // the arguments: lV "Delete ", args ["a.txt"] gives "Delete a.txt". A later call with
            // the same prop and tuple replaces this entry.
            s_Localization[prop][t] = delegate(object v1, IList args) {
                return ConcatStrings(lV, args);
            };
            
        }
        public static void AddLocalizationSpecificObject(NTuple<object> t, string prop, object lV) {
            // Returns lV as is, not converted to a string, and ignores any arguments.
            s_Localization[prop][t] = delegate(object v1, IList args) {
                return lV;
            };
        }
        public static void InterpretLocalizationFile(FileInfo fI) {
            // A null or nonexistent file is skipped without error.
            if (fI == null || (!fI.Exists))
                return;

            // Each file gets its own interpreter with the localization commands added, while the
            // tables it fills are the shared static ones.
            SimpleInterpreter sI = new SimpleInterpreter();
            AddLocalizationCommands(sI);
            sI.Interpret(fI.FullName);
        }

        public static void InterpretDefaultLocalization() {

            DirectoryInfo workingDir = new DirectoryInfo(Application.StartupPath);
            if (workingDir.Exists) {
                // The pattern has no wildcard and GetFiles searches only the top folder, so only a
                // file with exactly this name directly in the startup folder is read.
                FileInfo[] fIs = workingDir.GetFiles("Localization.xml");
                foreach (FileInfo fI in fIs) {
                    InterpretLocalizationFile(fI);
                }

            }
        }


        public static void AddLocalizationCommands(SimpleInterpreter sI){
            // Command "Localize" is the simple form; "Localize1" maps to InterpretLocalize.
            sI.AddInterpreterFunctor("Localize", InterpretSimpleLocalize(sI));
            sI.AddInterpreterFunctor("Localize1", InterpretLocalize(sI));
            sI.AddInterpreterFunctor("ClearLocalization", InterpretClearLocalization(sI));
            sI.AddInterpreterFunctor("DefineResourceManager", InterpretDefineResourceManager(sI));
            sI.AddInterpreterFunctor("ResourceValue", InterpretResourceValue(sI));
            sI.AddInterpreterFunctor("SetPropLocalizationDictionary", InterpretSetPropLocalizationDictionary(sI));
        }


        public static DocumentedCommand InterpretSimpleLocalize(SimpleInterpreter sI) {
            DocumentedCommand command;
            command = new DocumentedCommand("Define a simple localization");
            command.AddAttribute<string>("text", "Text to localize", null);
            command.AddAttribute<string>(StaticEnvName, "Static environment used for localization", null);
            command.AddAttribute<string>(DynEnvName, "Dynamic environment used for localization", null);
            command.AddAttribute<string>("ResourceManager", "Name of resource manager used for localization", null);
            command.SetReturn<object>("Always returns null", null);
            command.CommandFunctor = delegate(XmlNode node) {
                string objName = sI.GetStringAttribute(node, "text", null);
                string staticEnv = sI.GetStringAttribute(node, StaticEnvName, null);

                string dynEnv = sI.GetStringAttribute(node, DynEnvName, null);
                // Entry key is text, then staticEnv, then dynEnv, cut at the first missing
                // attribute.
                NTuple<object> t = LocalizationImpl.CreateNTuple(objName, staticEnv, dynEnv);

                // The inner text is the prefix; with a ResourceManager attribute it is used as the
                // resource name, and the value is null when no manager has that name.
                object lV = node.InnerText;
                string rmName = sI.GetStringAttribute(node, "ResourceManager", null);
                if (rmName != null) {
                    lV = LocalizationImpl.GetResource(rmName, node.InnerText);
                }
                // Prop is not a declared attribute but is read here; without it the entry goes to
                // Localization.TextProperty. Example: text="Save" staticEnv="Menu" with inner text
                // "Store" makes ("Save", "Menu") localize to "Store" plus arguments.
                string prop = sI.GetStringAttribute(node, PropName, Localization.TextProperty);
                LocalizationImpl.AddLocalization(t, prop, lV);
                return null;
            };
            return command;
        }

        /// <summary>
        /// Builds a key of leading non-null values only: (v "Save", null, "Edit") gives ("Save"),
        /// so dynEnv is dropped when staticEnv is missing. A null v gives the empty tuple, whose
        /// entry becomes the whole prop's fallback.
        /// </summary>
        private static NTuple<object> CreateNTuple(object v, string staticEnv, string dynEnv) {
            NTuple<object> t = new NTuple<object>();
            if (v == null)
                return t;
            t.Add(v);
            if (staticEnv == null)
                return t;
            t.Add(staticEnv);
            if (dynEnv == null)
                return t;
            t.Add(dynEnv);
            return t;
        }

        public static DocumentedCommand InterpretLocalize(SimpleInterpreter sI) {

            DocumentedCommand command = new DocumentedCommand("Very powerful command to specify localization");
            command.LongDescription = "This command allows to specify the localization for several values and for several localization props. " +
                "You can specify attributes of the localization prop name with the string the prop is localized to. " +
                "Using role 'ValuePrefix' you can also define the localized value in a more dynamic way. " +
                "Using role 'SpecificValue' you can specify the exact localized value.";
            command.AddMultiArgument<object>(ObjectName, "Object to be localized",
                "Specify object to be specified possibly for multiple localization props");
            command.AddAttribute<string>(StaticEnvName, "Static environment for localization", null);
            command.AddAttribute<string>(DynEnvName, "Dynamic environment for localiation", null);
            command.AddMultiRole<object>( "ValuePrefix","Value representing prefix of localized value", 
                "When this role is evaluated, the last argument 'Object' specifies the object to be " +
                "localized. The value this role evaluates to specifies the prefix of the localized " +
                "value. To this prefix the arguments provided to the localization are appended. " +
                "This role must also have attribute 'Prop' which specifies the relevant localization prop. " +
                "Additional it is possible to override the static or dynamic environment specified " +
                "by the original attributes.");
            command.AddMultiRole<object>("SpecificValue", "Exact value the object to be localized is localized to", 
                "When this role is evaluated, the last argument 'Object' specifies the object to " +
                "be localized. The value this role evaluates to specifies the exact localized " +
                "value (any additional localization arguments are ignore and the value is not " +
                "converted to a String). This role must also have attribute 'Prop' which specifies the relevant localization prop. " +
                "Additional it is possible to override the static or dynamic environment specified " +
                "by the original attributes.");
            
            command.CommandFunctor = delegate(XmlNode node) {
                // Object is read as a plain string here; a child with role Object can replace it
                // later.
                object v = sI.GetStringAttribute(node, ObjectName, null);
                string staticEnv = sI.GetStringAttribute(node, StaticEnvName, null);
                string dynEnv = sI.GetStringAttribute(node, DynEnvName, null);
                // Attributes are handled before any child, so they always use the attribute value
                // of Object. For example Object="Save" Text="Save file" stores prop "Text" under
                // ("Save") as "Save file" plus arguments.
                foreach (XmlAttribute att in node.Attributes) {
                    switch (att.LocalName) {
                        case ObjectName:
                        case StaticEnvName:
                        case DynEnvName:
                            break;
                        default:
                            AddLocalization(
                                CreateNTuple(v, staticEnv, dynEnv),
                                att.LocalName, att.InnerText);
                            break;
                    }
                }

                foreach (XmlNode nodeChild in node.ChildNodes) {
                    // Each child is interpreted before its role is checked, so children that are
                    // skipped are still evaluated.
                    object v2 = sI.Interpret(nodeChild);
                    string role = sI.GetRoleAttribute(nodeChild, null);
                    switch (role) {
                        case "ValuePrefix":
                            string prop = sI.GetStringAttribute(nodeChild, LocalizationImpl.PropName, null);
                            if (prop == null)
                                break;
                            // A child's own staticEnv or dynEnv overrides the node's value for
                            // that entry only.
                            string staticEnv2 = sI.GetStringAttribute(nodeChild, StaticEnvName, staticEnv);
                            string dynEnv2 = sI.GetStringAttribute(nodeChild, DynEnvName, dynEnv);

                            AddLocalization(
                                CreateNTuple(v, staticEnv2, dynEnv2),
                                prop, v2);
                            break;
                        // Changes the object for the children after this one; earlier children and
                        // the attributes keep the former value.
                        case "Object":
                            v = v2;
                            break;
                        case "SpecificObject":
                        case "SpecificValue":
                            prop = sI.GetStringAttribute(nodeChild, LocalizationImpl.PropName, null);
                            if (prop == null)
                                break;
                            staticEnv2 = sI.GetStringAttribute(nodeChild, StaticEnvName, staticEnv);
                            dynEnv2 = sI.GetStringAttribute(nodeChild, DynEnvName, dynEnv);

                            AddLocalizationSpecificObject(
                                CreateNTuple(v, staticEnv2, dynEnv2),
                                prop, v2);
                            break;
                        // A child with any other role, or with no role, is treated like
                        // ValuePrefix; children without a Prop attribute add nothing.
                        default:
                            prop = sI.GetStringAttribute(nodeChild, LocalizationImpl.PropName, null);
                            if (prop == null)
                                break;
                            staticEnv2 = sI.GetStringAttribute(nodeChild, StaticEnvName, staticEnv);
                            dynEnv2 = sI.GetStringAttribute(nodeChild, DynEnvName, dynEnv);

                            AddLocalization(
                                CreateNTuple(v, staticEnv2, dynEnv2),
                                prop, v2);
                            break;
                    }
                }
                return null;
            };
            return command;
        }

        public static DocumentedCommand InterpretClearLocalization(SimpleInterpreter sI) {
            DocumentedCommand  command;
            command = new DocumentedCommand("Clear localization");
            command.SetReturn<object>("Always returns null", null);
            command.CommandFunctor = delegate(System.Xml.XmlNode node) {
                Clear();
                return null;
            };
            return command;
        }

        public static DocumentedCommand InterpretDefineResourceManager(SimpleInterpreter sI) {
            DocumentedCommand command;
            command = new DocumentedCommand("Define a ResourceManager");
            command.AddAttribute<string>("Name", "Name of resource manager", null);
            command.AddAttribute<string>("ResourcesTypeName", "Name of resource type", null);
            command.SetReturn<string>("Name of created resource manager", null);
            // Both attributes are required, and the name is returned even when the type cannot be
            // resolved and no manager was created.
            Functor<XmlNode, object> f1 = delegate(XmlNode node) {
                string name = sI.GetNameAttribute(node, null);
                string resourcesTypeName = sI.GetStringAttribute(node, "ResourcesTypeName", null);
                if ((name == null) || (resourcesTypeName == null))
                    throw new ExceptionBase("DefineResourceManager requires additional information",
                        null, "Name", name, "ResourcesTypeName", resourcesTypeName);
                LocalizationImpl.CreateResourceManager(name, resourcesTypeName);
                return name;
            };
            command.CommandFunctor = f1;
            return command;
        }

        public static DocumentedCommand InterpretResourceValue(SimpleInterpreter sI) {

            DocumentedCommand command;
            command = new DocumentedCommand("Get resource from resource manager");
            command.AddAttribute<string>("ResourceManager", "Name of resource manager to get value from", null);
            command.AddAttribute<string>("ResourceName", "Name of resource to get from resource manager", null);
            command.SetReturn<object>("Value of resource in resource manager", null);
            Functor<XmlNode, object> f1 = delegate(XmlNode node) {
                string rM = sI.GetStringAttribute(node, "ResourceManager", null);
                string rName = sI.GetStringAttribute(node, "ResourceName", null);
                if ((rM == null) || (rName == null))
                    throw new ExceptionBase("ResourceValue requires additional information",
                        null, "ResourceManager", rM, "ResourceName", rName);
                // Returns null when no manager has the given name.
                return GetResource(rM, rName);
            };
            command.CommandFunctor = f1;
            return command;
        }
        private static Functor<object, IList, object>
            GetDefaultLocalizationFunctor(SimpleInterpreter sI, XmlNode node, object v) {
            // An interpreted functor is used as is; the strings "Identity" (returns the object
            // being localized) and "Null" (returns null) are special, and any other value,
            // including null or "ConcatString", gives ConcatStrings.
            Functor<object, IList, object> fO = v as Functor<object, IList, object>;
            if (fO != null)
                return fO;
            string s = v as string;
            if (s != null) {
                switch (s) {
                    case "Identity":
                        return delegate(object obj, IList args) {
                            return obj;
                        };
                    case "Null":
                        return delegate(object obj, IList args) {
                            return null;
                        };
                }
            }
            return new Functor<object, IList, object>(ConcatStrings);

        }
        public static DocumentedCommand InterpretSetPropLocalizationDictionary(SimpleInterpreter sI) {
            DocumentedCommand command = new DocumentedCommand("Set functor used to localize a property");
            command.AddArgument<string>("Property", "Property to set localization directory for", null);
            command.AddAttribute<string>("DefaultLocalization", 
                "Localization used when nothing else was specified ('ConcatString', 'Identity')", null);
            command.AddRole<Functor<object, IList, object>>("DefaultLocalization", 
                "Localization used when nothing else was specified", null);
            command.AddRole<object>("DefaultLocalizationConstant",
                "Constant representing the DefaultLocalization", null);
            command.SetReturn<ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>>(
                "Dictionary used for localization", null);
            command.CommandFunctor = delegate(XmlNode node) {
                // Property is read as an attribute here; a child with role Property overrides it.
                string propName = sI.GetStringAttribute(node, "Property", null);
                Functor<object, IList, object> defaultLocalizationFunctor
                    = GetDefaultLocalizationFunctor(sI, node, sI.GetStringAttribute(node, "DefaultLocalization", null));
                
                // Children are processed in order, so for each role the last matching child wins
                // over the attribute.
                foreach (XmlNode nodeChild in node.ChildNodes) {
                    object v = sI.Interpret(nodeChild);
                    string role = sI.GetRoleAttribute(nodeChild);
                    switch (role) {
                        case "Property":
                            propName = sI.ConvertToString(v);
                            break;
                        case "DefaultLocalization":
                            defaultLocalizationFunctor = GetDefaultLocalizationFunctor(sI, nodeChild, v);
                            break;
                        case "DefaultLocalizationConstant":
                            // Returns the child's value for every object and ignores the
                            // arguments.
                            defaultLocalizationFunctor = delegate(object obj, IList args) { return v; };
                            break;
                    }
                }
                ExtendedDictionary<NTuple<object>, Functor<object, IList, object>> eD
                    = new ExtendedDictionary<NTuple<object>, Functor<object, IList, object>>();
                // Same shortening fallback as in Initialize, but the empty tuple ends at the
                // chosen default instead of ConcatStrings.
                Functor<NTuple<object>, Functor<object, IList, object>> defaultFunctor =
                    delegate(NTuple<object> t) {
                        if (t.Count == 0)
                            return defaultLocalizationFunctor;
                        NTuple<object> newT = new NTuple<object>(
                            t.ValueList,
                            t.Count - 1);
                        return eD[newT];
                    };
                eD.SetDefaultFunction(defaultFunctor);

                // Replaces the prop's dictionary, so entries added for that prop before this
                // command are gone; without a property name the dictionary is only returned.
                if (propName != null)
                    s_Localization[propName] = eD;
                return eD;
            };
            return command;
        }

        /// <summary>
        /// Looks up the prop's dictionary, then the tuple with the fallback chain, and calls the
        /// functor found with the object and arguments. With an entry only under ("Save", "Menu"),
        /// a lookup for ("Save", "Menu", "Edit") falls back to it.
        /// </summary>
        public static object DoLocalize(object v, string staticEnv, string dynEnv, string prop, IList args) {
           Functor<object, IList, object> f =s_Localization[prop][NTuple<object>.Create(v, staticEnv, dynEnv)];
            return f(v, args);
        }
        #endregion

		
	}
}
