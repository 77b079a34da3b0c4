/*
 * Registers interpreter commands that build and configure IProperty objects from XML nodes. Each
 * AddCommands overload passes fixed base names through the caller's name converter. It then
 * registers, under the converted names and for the overload's type arguments, the
 * DocumentedCommand returned by a matching factory method. Each factory records the command's
 * arguments, roles, return type and index keywords, then attaches a CommandFunctor that is handed
 * the command's XmlNode when a script runs it. Most functors read attribute defaults first, then
 * interpret the children in document order and sort them by role, so a child overrides an
 * attribute and a later child of the same role replaces an earlier one. The collected pieces are
 * checked and handed to a property constructor or a PropertyCreator helper, and null is returned
 * when a required piece is absent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.FundamentalTypes;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
   /// <summary>
   /// Provides interpreter functions to create and manipulate IProperty
   /// </summary>
   public static class PropertyCommands
   {
      /// <summary>
      /// Creates the commands.
      /// </summary>
      /// <param name="sI">The s I.</param>
      /// <param name="nC">The n C.</param>
      public static void AddCommands(SimpleInterpreter sI, Functor<string, string> nC)
      {
         // not generic
         sI.AddInterpreterFunctor(nC.Invoke("LocalizationProperty"), GetLocalizePropertyInterpreterFunction(sI));
      }

      /// <summary>
      /// Creates the commands.
      /// </summary>
      /// <typeparam name="T"></typeparam>
      /// <param name="sI">The s I.</param>
      /// <param name="nameConverterFunctor">The nC.</param>
      public static void AddCommands<T>(SimpleInterpreter sI, Functor<string, string> nameConverterFunctor)
      {
         // The base names are the same for every T. Any per-type difference in the registered
         // names therefore has to come from nameConverterFunctor when this overload is called for
         // several element types.
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateIsLeafProperty"), GetIsLeafPropertyInterpreterFunction<T>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateIsInSetProperty"),
            GetIsInPropertyDocumentedCommand<T>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("ConcatBoolToBool3ConversionToIProperty"),
            ConvertBoolToBool3DocumentedCommand<T>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateBoolOperatorProperty"),
            GetBoolOperatorPropertyDocumentedCommand<T>(sI));
      }

      /// <summary>
      /// Creates the commands.
      /// </summary>
      /// <typeparam name="T"></typeparam>
      /// <typeparam name="R"></typeparam>
      /// <param name="sI">The s I.</param>
      /// <param name="nameConverterFunctor">The nC.</param>
      public static void AddCommands<T, R>(SimpleInterpreter sI, Functor<string, string> nameConverterFunctor)
      {
         // These commands depend on an argument type T and a result type R. Each one is registered
         // under the converter's version of its base name.
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("SetAdditionalInformationOnProperty"), SetAdditionalInformationInterpreterFunction<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateCacheProperty"), GetCachePropertyInterpreterFunction<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateDelayedProperty"), GetDelayedPropertyInterpreterFunction<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateDispatchProperty"), GetDispatchPropertyInterpreterFunction<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateGenericProperty"), GetGenericPropertyInterpreterFunction<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateAdditionalInformationWrapperProperty"), GetCreateAdditionalInformationWrapperPropertyCommand<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateSimpleProperty"), GetCreateSimplePropertyCommand<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateConcatTypeToStringProperty"), GetConcatTypeToStringPropertyDocumentedCommand<T, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("SetProperty"), GetSetPropertyInterpreterFunction<T, R>(sI));
      }

      /// <summary>
      /// Creates the commands.
      /// </summary>
      /// <typeparam name="T"></typeparam>
      /// <typeparam name="M"></typeparam>
      /// <typeparam name="R"></typeparam>
      /// <param name="sI">The s I.</param>
      /// <param name="nameConverterFunctor">The nC.</param>
      public static void AddCommands<T, M, R>(SimpleInterpreter sI, Functor<string, string> nameConverterFunctor)
      {
         // These commands also need an intermediate type M. For ConcatProperties, M is the inner
         // property's result type and the outer property's argument type.
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateNTupleProperty"), GetNTuplePropInterpreterFunction<T, M, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("ConcatProperties"), GetConcatPropertiesInterpreterFunction<T, M, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateFormatProperty"), GetFormatPropertyInterpreterFunction<T, M, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateExtendedSetBasedProperty"), GetExtendedSetBasedPropertyInterpreterFunction<T, M, R>(sI));
         sI.AddInterpreterFunctor(nameConverterFunctor.Invoke("CreateInheritProperty"), GetInheritPropertyInterpreterFunction<T, M, R>(sI));
      }

      /// <summary>
      /// Creates the commands.
      /// </summary>
      /// <param name="sI">The s I.</param>
      /// <param name="nameConverterFunctor">The nC.</param>
      public static void AddCommands<T1, T2, T3, T4>(SimpleInterpreter sI, Functor<string, string> nameConverterFunctor)
      {
      }

      /// <summary>
      /// Gets the bool operator property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetBoolOperatorPropertyDocumentedCommand<T>(SimpleInterpreter sI)
      {
         // Combines any number of bool-valued properties with one operator. The optional Invert
         // flag is handed on to the PropertyCreator combiner rather than applied here.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that combines several IProperty returning bool using a bool operation");
         command.AddArgument<string>("Operation", "Bool operation to be carried out ('or', 'and')", null);
         command.AddArgument<bool>("Invert", "Invert the original value to be returned", null);
         command.AddPositionalArgument<IProperty<T, bool>>("IProperty to be combined by bool oepration", null);
         command.SetReturn<IProperty<T, bool>>("IProperty representing the bool operation of the combined IProperty instances", null);
         command.AddIndex("IProperty", "Creation", "bool operation");

         command.CommandFunctor = node =>
         {
            // Operation has no default. If it is given neither as an attribute nor as a child, it
            // stays null, matches no case in the final switch, and the command returns null.
            string operation = sI.GetStringAttribute(node, "Operation", null);
            bool invert = sI.GetBoolAttribute(node, "Invert", false);
            List<IProperty<T, bool>> propertyList = new List<IProperty<T, bool>>();

            // Role Operation or Invert overrides the attribute read above. Every other child, with
            // or without a role, becomes one operand.
            foreach (XmlNode childNode in node.ChildNodes)
            {
               // Each child is interpreted before its role is looked at, so every child is
               // evaluated, whichever branch then uses it.
               object interpretedObject = sI.Interpret(childNode);
               string roleString;
               switch ((roleString = sI.GetRoleAttribute(childNode)))
               {
                  case "Operation":
                     {
                        operation = sI.ConvertToString(interpretedObject);
                        break;
                     }
                  case "Invert":
                     {
                        invert = sI.ConvertToBool(interpretedObject);
                        break;
                     }
                  default:
                     {
                        // Operands keep document order in propertyList. The childNode is passed
                        // along with the value so the interpreter's conversion has the node for
                        // context.
                        propertyList.Add(sI.ConvertToIPropertyToBool<T>(childNode, interpretedObject));
                        break;
                     }
               }
            }

            // The match is exact and case-sensitive, so values such as "And" or "OR" fall through
            // and yield null.
            switch (operation)
            {
               case "and":
                  {
                     return PropertyCreator.CombineLazyAnd(propertyList, invert);
                  }
               case "or":
                  {
                     return PropertyCreator.CombineLazyOr(propertyList, invert);
                  }
            }
            return null;
         };

         return command;
      }

      /// <summary>
      /// Gets the is in property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetIsInPropertyDocumentedCommand<T>(SimpleInterpreter sI)
      {
         // Tests membership either in a supplied IReadSet or in a set assembled from SetElement
         // values given by attribute or by child.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that returns true/false based on containment in an IReadSet");
         command.AddRole<IReadSet<T>>("ReadSet", "IReadSet used to determine if element is contained", null);
         command.AddMultiArgument<T>("SetElement", "Element of IReadSet to check for containment", "Element to add to IReadSet to check for containment. This can only be used if role 'ReadSet' is not specified");
         command.AddArgument<bool>("Invert", "Invert the original value to be returned", null);
         command.SetReturn<bool>("True if value is in IReadSet, false otherwise (can be inversed)", null);
         command.AddIndex("IProperty", "Creation");

         command.CommandFunctor = node =>
         {
            IReadSet<T> readSet = null;
            // Holds the SetElement values. It is built even if it stays empty, and it is used only
            // when no usable ReadSet child is present.
            SetSupportingNull<T> passedReadSet = SetSupportingNull<T>.Create(null);

            // The attribute form supplies at most one element; any further elements have to come
            // from SetElement children.
            string setElementString = sI.GetStringAttribute(node, "SetElement", null);
            if (setElementString != null)
            {
               // The attribute value is a string; it is used directly if T accepts strings and is
               // otherwise parsed with the type service for T.
               if (setElementString is T)
               {
                  // The cast goes through object because a string cannot be converted to an
                  // unconstrained T directly. The preceding 'is T' test guarantees the cast
                  // succeeds, which is the case when T is string or object.
                  passedReadSet.Add((T)(object)setElementString);
               }
               else
               {
                  // For other element types the attribute text is parsed by the type service. For
                  // example, with T = int, SetElement="42" is parsed and adds 42. If no IType
                  // exists or parsing fails, the attribute element is silently dropped.
                  IType elementType = ITypeServicePoint.TypeForType(typeof(T));
                  object setElementObject;
                  if (elementType != null && elementType.TryStringToValue(setElementString, out setElementObject))
                  {
                     passedReadSet.Add((T)setElementObject);
                  }
               }
            }

            bool invert = sI.GetBoolAttribute(node, "Invert", false);

            foreach (XmlNode childNode in node.ChildNodes)
            {
               object interpretedObject = sI.Interpret(childNode);
               string roleString;
               switch ((roleString = sI.GetRoleAttribute(childNode)))
               {
                  case "ReadSet":
                     {
                        // Because of 'as', a ReadSet child of the wrong type leaves readSet null,
                        // and the command then falls back to the SetElement set.
                        readSet = interpretedObject as IReadSet<T>;
                        break;
                     }
                  case "SetElement":
                     {
                        // This is a direct cast. A SetElement child whose value is not a T throws
                        // InvalidCastException, and a null value with a value-type T throws
                        // NullReferenceException.
                        passedReadSet.Add((T)interpretedObject);
                        break;
                     }
                  case "Invert":
                     {
                        invert = sI.ConvertToBool(interpretedObject);
                        break;
                     }
               }
            }

            // When both a ReadSet and SetElement values are given, the ReadSet wins and the
            // collected elements are not consulted.
            if (readSet == null)
            {
               readSet = passedReadSet;
            }

            SimpleProperty<T, bool> simpleProperty = new SimpleProperty<T, bool>();
            // Invert is decided once here and built into the getter rather than tested on each
            // call. For example, with set {1, 2}, element 1 yields true and 3 yields false; with
            // Invert, the results swap.
            if (!invert)
            {
               // The getter queries readSet on each call instead of copying its contents now, so
               // membership is evaluated against the set as it is when the property is read.
               simpleProperty.SetGetterFunction(t => readSet.IsIn(t));
            }
            else
            {
               simpleProperty.SetGetterFunction(t => !readSet.IsIn(t));
            }

            return simpleProperty;
         };

         return command;
      }

      /// <summary>
      /// Converts to boo l3 ID property function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand ConvertBoolToBool3DocumentedCommand<T>(SimpleInterpreter sI)
      {
         // Wraps a bool-valued property so that its results are mapped onto Bool3 values by a
         // mapping type and an optional inversion.
         DocumentedCommand command = new DocumentedCommand("Create IProperty returning Bool3 based on IProperty returning bool");
         command.AddArgument<string>("MappingType", "Determines how a bool is mapped to a Bool3", "If 'default' true is mapped to Bool3.True and false to Bool3.False. If 'trueCentric' true is mapped to Bool3.True and false to Bool3.Unknown. If 'falseCentric' true is mapped to Bool3.Unknown and false to Bool3.False");
         command.AddArgument<bool>("Invert", "Invert the original IProperty", null);
         command.AddRole<IProperty<T, bool>>("Property", "IProperty to change", null);
         command.SetReturn<IProperty<T, Bool3>>("IProperty behaving like 'Property' but returning Bool3", null);
         command.AddIndex("Creation", "IProperty", "bool", "Bool3", "Invert");

         command.CommandFunctor = node =>
         {
            IProperty<T, bool> property = null;
            // Only "trueCentric" and "falseCentric" are tested below, so any other string,
            // including a misspelling, behaves like "default".
            string mappingType = sI.GetStringAttribute(node, "MappingType", "default");
            bool invert = sI.GetBoolAttribute(node, "Invert", false);

            foreach (XmlNode childNode in node.ChildNodes)
            {
               object interpretedObject = sI.Interpret(childNode);
               string roleString;
               switch ((roleString = sI.GetRoleAttribute(childNode)))
               {
                  case "Property":
                     {
                        property = sI.ConvertToIPropertyToBool<T>(childNode, interpretedObject);
                        break;
                     }
                  case "MappingType":
                     {
                        mappingType = sI.ConvertToString(interpretedObject);
                        break;
                     }
                  case "Invert":
                     {
                        invert = sI.ConvertToBool(interpretedObject);
                        break;
                     }
               }
            }

            // Without a usable Property child there is nothing to wrap, so the command returns
            // null.
            if (property == null)
            {
               return null;
            }

            // Worked mappings: default maps true to True and false to False. trueCentric maps true
            // to True and false to Unknown. falseCentric maps true to Unknown and false to False.
            Bool3 trueValue = Bool3.True;
            Bool3 falseValue = Bool3.False;

            if (mappingType == "trueCentric")
            {
               falseValue = Bool3.Unknown;
            }
            else if (mappingType == "falseCentric")
            {
               trueValue = Bool3.Unknown;
            }

            // Inversion comes after the mapping choice and applies Bool3's ! operator to both
            // target values. For example, default plus Invert maps true to !Bool3.True and false
            // to !Bool3.False.
            if (invert)
            {
               trueValue = !trueValue;
               falseValue = !falseValue;
            }

            // The lambda captures the two final values, so the mapping is fixed once the command
            // has run.
            Functor<bool, Bool3> extToLocalResult = b => b ? trueValue : falseValue;

            // instead of using a mapping to translate the property into a new value, we use the 
            // ConcatPropertyFunction to concat the new value Term to the old property to be able 
            //to create a new object from the data in the ConcatPropertyFunction-Term Immutable
            // that responds to the IFunction interface and has not only the execute method   
            return ConcatPropertyFunction<T, bool, Bool3>.Create(extToLocalResult, property); 
         };

         return command;
      }

      /// <summary>
      ///
      /// </summary>
      /// <param name="si"></param>
      /// <returns></returns>
      public static DocumentedCommand SetAdditionalInformationInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Applies name/value pairs to an existing property's AdditionalInformation. The pairs are
         // gathered from attributes and children in order and applied only after all children have
         // been read.
         DocumentedCommand command = new DocumentedCommand("Set AdditionalInformation on an IProperty");
         command.AddRole<IProperty<T, R>>("Property", "IProperty to set AdditionalInformation for", null);
         command.AddMultiArgument<string>("Name", "Use pair of name and last specified value to set in additional information", null);
         command.AddMultiArgument<object>("Value", "Must be followed by name, together specify a name/value pair", null);
         command.AddMultiRole<object>("ValueSet", "Must be preceded by a Name argument, use the name/value pair to set", null);
         command.AddMultiRole<Pair<string, object>>("NameValuePair", "Name/Value pair to set in AdditionalInformation", null);
         command.SetReturn<IProperty<T, R>>("IProperty for which the AdditionalInformation was changed", null);
         command.AddIndex("IProperty", "AdditionalInformation");

         command.CommandFunctor = (node) =>
            {
               // Any child whose role is not one of the pair-building roles is taken as the
               // property, so the last such child decides which property is modified.
               IProperty<T, R> property = null;

               IList<Pair<string, object>> nameValueList = new List<Pair<string, object>>();

               string nameString = sI.GetStringAttribute(node, "Name", null);
               // The attribute is read as a string, so a Value given as an attribute is always a
               // string. Only a Value or ValueSet child can supply another type.
               object valueObject = sI.GetStringAttribute(node, "Value", null);

               // The attribute Name pairs with the attribute Value, or with null when that
               // attribute is absent.
               if (nameString != null)
               {
                  // note: valueObject can be null here if we want to remove AdditionalInformation that exists already
                  nameValueList.Add(new Pair<string, object>(nameString, valueObject));
               }

               // Order matters. A Name child pairs with the value seen most recently before it, so
               // Value must come before Name. For example, children Value=3, Name=a, Name=b
               // produce (a,3) and (b,3).
               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);

                  switch (roleString)
                  {
                     case "NameValuePair":
                        {
                           // A NameValuePair child of another type is ignored without error.
                           Pair<string, object> pair = interpretedObject as Pair<string, object>;
                           if (pair != null)
                           {
                              nameValueList.Add(pair);
                           }
                           break;
                        }
                     case "Name":
                        {
                           // A Name child that is not a string sets nameString to null. Later
                           // ValueSet children then add no pair until another string Name appears.
                           nameString = interpretedObject as string;
                           if (nameString != null)
                           {
                              // note: valueObject can be null here if we want to remove AdditionalInformation that exists already
                              nameValueList.Add(new Pair<string, object>(nameString, valueObject));
                           }
                        }
                        break;
                     case "Value":
                        {
                           valueObject = interpretedObject;
                           break;
                        }
                     case "ValueSet":
                        {
                           // ValueSet works in the opposite direction to Name: it pairs with the
                           // latest Name and also becomes the current value. For example, Name=a
                           // followed by ValueSet=5 adds (a,null) and then (a,5).
                           valueObject = interpretedObject;
                           if (nameString != null)
                           {
                              nameValueList.Add(new Pair<string, object>(nameString, interpretedObject));
                           }
                           break;
                        }
                     // "Property" shares the default branch, so a child with no role or an unknown
                     // role also replaces property. If its value is not an IProperty<T,R>,
                     // property becomes null.
                     case "Property":
                     default:
                        {
                           property = interpretedObject as IProperty<T, R>;
                           break;
                        }
                  }
               }

               // Pairs are applied in the order collected, so when the same name appears twice,
               // both pairs are passed to SetAdditionalInformation, the later one last.
               foreach (Pair<string, object> pair in nameValueList)
               {
                  property.SetAdditionalInformation(pair.First, pair.Second);
               }

               // The instance that was received is returned, not a copy.
               return property;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the cache property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetCachePropertyInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Builds a caching wrapper around another property, optionally limited by a forest.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that caches another IProperty");
         command.AddRole<IProperty<T, R>>("CachedProperty", "IProperty that is cached by the created IProperty", null);
         command.AddRole<IForest<T>>("ParentForest", "IForest that is used to limit the set of invalidated elements when the cached IProperty changes (not required)", null);
         command.SetReturn<IProperty<T, R>>("IProperty that caches a given IProperty", null);
         command.AddIndex("Creation", "IProperty", "Caching");

         command.CommandFunctor = (node) =>
            {
               IProperty<T, R> cachedProperty = null;
               // ParentForest is optional and stays null when no such child is given.
               IForest<T> parentForest = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);
                  switch (roleString)
                  {
                     case "CachedProperty":
                        // The last CachedProperty child wins, and children with other roles are
                        // ignored.
                        cachedProperty = sI.ConvertToIProperty<T, R>(childNode, interpretedObject);
                        break;
                     case "ParentForest":
                        parentForest = sI.ConvertToIForest<T>(childNode, interpretedObject);
                        break;
                  }
               }

               // The cached property is required. Without it there is nothing to cache, and null
               // is returned.
               if (cachedProperty == null)
               {
                  return null;
               }

               // Parents is assigned even when null. The role text says the forest only narrows
               // which elements are invalidated, so omitting it is allowed.
               return new CacheProperty<T, R>(cachedProperty) { Parents = parentForest };
            };

         return command;
      }

      /// <summary>
      /// Gets the concat properties interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetConcatPropertiesInterpreterFunction<T, M, R>(SimpleInterpreter sI)
      {
         // Composes two properties: the inner one maps T to M and the outer one maps M to R. The
         // result therefore feeds the inner result into the outer property, giving a T to R
         // property.
         DocumentedCommand command = new DocumentedCommand("Create an IProperty that concatenates 2 IProperties");
         command.AddPositionalArgument<IProperty<M, R>>("Outer IProperty in the concatenation", null);
         command.AddPositionalArgument<IProperty<T, M>>("Inner IProperty in the concatenation", null);
         command.SetReturn<IProperty<T, R>>("Concatenation of the second and the first IProperty", null);
         command.AddIndex("Creation", "IProperty", "Concatenation");

         command.CommandFunctor = node =>
            {
               // Exactly two children are required. Roles are ignored, and position alone decides
               // that the first child is the outer property and the second is the inner one.
               object[] nodes = sI.GetInterpretAllChildren(node);
               if (nodes.Length != 2)
               {
                  return null;
               }

               object outerObject = nodes[0];
               object innerObject = nodes[1];

               ConcatProperties<T, M, R> concatProperties = null;

               // Each interpreted value is converted together with the child node at the same
               // index.
               IProperty<M, R> outerProperty = sI.ConvertToIProperty<M, R>(node.ChildNodes[0], outerObject);
               IProperty<T, M> innerProperty = sI.ConvertToIProperty<T, M>(node.ChildNodes[1], innerObject);

               // If either conversion fails, the result is null rather than a ConcatProperties
               // with only one side set.
               if (outerProperty != null && innerProperty != null)
               {
                  concatProperties = new ConcatProperties<T, M, R>();
                  concatProperties.SetOuterProperty(outerProperty);
                  concatProperties.SetInnerProperty(innerProperty);
               }

               return concatProperties;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the delayed property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetDelayedPropertyInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Wraps a property so that calls are delayed, either by a fixed call delay or by a delay
         // computed from the data passed through.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that behaves exactly like another IProperty but inserts some delay");
         command.AddAttribute<int>("DelayTicks", "Number of ticks each operation is delayed", null);
         command.AddRole<IProperty<T, R>>("DelayedProperty", "IProperty to delay", null);
         command.AddRole<TimeSpan>("CallDelay", "Time every call is delayed (overrides DelayTicks)", null);
         command.AddRole<Functor<object, TimeSpan>>("DataDelayFunctor", "Functor used to calculate the delay incurred by passing objects", null);
         command.SetReturn<IProperty<T, R>>("Delayed IProperty", null);
         command.AddIndex("Creation", "IProperty", "Delay");

         command.CommandFunctor = (node) =>
            {
               IProperty<T, R> delayedProperty = null;
               // DelayTicks counts TimeSpan ticks of 100 nanoseconds. For example, 10000 gives a 1
               // ms delay per call; when the attribute is absent, the delay is zero.
               TimeSpan callDelay = new TimeSpan(sI.GetIntAttribute(node, "DelayTicks", 0));
               Functor<object, TimeSpan> dataDelayFunctor = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);
                  switch (roleString)
                  {
                     case "DelayedProperty":
                        {
                           delayedProperty = sI.ConvertToIProperty<T, R>(childNode, interpretedObject);
                           break;
                        }
                     case "CallDelay":
                        {
                           // ConvertToTimeSpan writes through the ref parameter. This is how a
                           // CallDelay child replaces the value derived from DelayTicks.
                           sI.ConvertToTimeSpan(childNode, interpretedObject, ref callDelay);
                           break;
                        }
                     case "DataDelayFunctor":
                        {
                           dataDelayFunctor = sI.ConvertToFunctor<object, TimeSpan>(childNode, interpretedObject);
                           break;
                        }
                  }
               }

               // The wrapped property is required; without it the command returns null.
               if (delayedProperty == null)
               {
                  return null;
               }

               // DataDelayFunctor is assigned even when it stayed null, together with the call
               // delay.
               return new DelayedProperty<T, R>(delayedProperty) { CallDelay = callDelay, DataDelayFunctor = dataDelayFunctor };
            };

         return command;
      }

      /// <summary>
      /// Gets the dispatch property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetDispatchPropertyInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Creates a property that asks a functor, for each argument, which property should
         // compute the result.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that dispatches to other IProperty");
         command.AddRole<Functor<T, IProperty<T, R>>>("DispatcherFunctor", "Functor used to determine which IProperty has to be called for an argument", null);
         command.SetReturn<IProperty<T, R>>("IProperty that dispatches every calculation to an IProperty determined by DispatcherFunctor", null);
         command.AddIndex("Creation", "IProperty", "Dispatch");

         command.CommandFunctor = (node) =>
            {
               Functor<T, IProperty<T, R>> dispatcherFunctor = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);
                  switch (roleString)
                  {
                     case "DispatcherFunctor":
                        dispatcherFunctor = sI.ConvertToFunctor<T, IProperty<T, R>>(childNode, interpretedObject);
                        break;
                  }
               }

               // The dispatcher functor is the only input, so without it no property can be
               // created and null is returned.
               if (dispatcherFunctor == null)
               {
                  return null;
               }

               DispatchProperty<T, R> dispatchProperty = new DispatchProperty<T, R>(dispatcherFunctor);

               return dispatchProperty;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the set based value property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetExtendedSetBasedPropertyInterpreterFunction<T, M, R>(SimpleInterpreter sI)
      {
         // Maps each argument through a converter, tests the converted value against a set, and
         // returns one of two fixed values depending on membership.
         DocumentedCommand command = new DocumentedCommand("Create an ExtendedSetBasedProperty");
         command.AddRole<Functor<T, M>>("Functor", "Functor used to convert value before checking if it is in set", null);
         command.AddRole<IReadSet<M>>("Set", "IReadSet used to check if the value returned by Functor is in it", null);
         command.AddRole<R>("InSetValue", "Value to be returned if the argument converted by Functor is in Set", null);
         command.AddRole<R>("NotInSetValue", "Value to be returned if the argument convertd by Functor is not in Set", null);
         command.SetReturn<IProperty<T, R>>("IProperty returning one of 2 values based on containment in a set", null);
         command.AddIndex("Creation", "IProperty");

         command.CommandFunctor = (node) =>
            {
               Functor<T, M> converterFunctor = null;
               IReadSet<M> usedSet = null;
               R inSetValue = default(R);
               R notInSetValue = default(R);

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString;
                  // Here the role is read directly from an attribute named "Role" with
                  // GetStringAttribute.
                  switch ((roleString = sI.GetStringAttribute(childNode, "Role", null)))
                  {
                     case "Functor":
                        {
                           converterFunctor = sI.ConvertToFunctor<T, M>(childNode, interpretedObject);
                           break;
                        }
                     case "Set":
                        {
                           usedSet = interpretedObject as IReadSet<M>;
                           break;
                        }
                     case "InSetValue":
                        {
                           // InSetValue and NotInSetValue are direct casts, so a child of another
                           // type throws InvalidCastException. A value left unset keeps
                           // default(R), for example null for reference types or 0 for int.
                           inSetValue = (R)interpretedObject;
                           break;
                        }
                     case "NotInSetValue":
                        {
                           notInSetValue = (R)interpretedObject;
                           break;
                        }
                  }
               }

               // Without a Functor child, each argument is cast to M through object. This succeeds
               // only when the runtime value is an M, as when T and M are the same type.
               if (converterFunctor == null)
               {
                  converterFunctor = o => (M)(object)o;
               }

               // The set is mandatory, and a missing or mistyped Set child makes the command
               // return null.
               if (usedSet == null)
               {
                  return null;
               }

               // Example: Functor maps a string to its length, Set is {3}, InSetValue is "short"
               // and NotInSetValue is "other". Then "abc" yields "short" and "abcd" yields
               // "other".
               ExtendedSetBasedProperty<T, M, R> setBasedProperty = new ExtendedSetBasedProperty<T, M, R>(converterFunctor, usedSet, inSetValue, notInSetValue);

               return setBasedProperty;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the format property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetFormatPropertyInterpreterFunction<T, M, R>(SimpleInterpreter sI)
      {
         // Builds a property that turns arguments into text using a format string, filled from the
         // values of the listed argument properties.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that converts an argument into a String using a format string");
         command.AddAttribute<string>("Format", "Format string used to convert value", null);
         command.AddAttribute<string>("LineBreakString", "String representing a line break in the format string", null);
         command.AddPositionalArgument<IProperty<T, M>>("IProperty used to calculate the value to replace on unkowns in the format string", null);
         command.SetReturn<IProperty<T, R>>("IProperty converting values to strings based on Format", null);
         command.AddIndex("Creation", "IProperty", "Format");

         command.CommandFunctor = (node) =>
            {
               string formatString;
               // Format is accepted only as an attribute. Without it the command returns null
               // before anything is built.
               if (!sI.HasAttribute(node, "Format", out formatString))
               {
                  return null;
               }

               FormatProperty<T, M, R> formatProperty = new FormatProperty<T, M, R>(formatString);

               string lineBreakString;
               if (sI.HasAttribute(node, "LineBreakString", out lineBreakString))
               {
                  // LineBreakString is assigned only when present, so otherwise FormatProperty
                  // keeps whatever value it starts with.
                  formatProperty.LineBreakString = lineBreakString;
               }

               // Every child, whatever its role, is an argument property. The children are passed
               // to AddProperty in document order.
               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  IProperty<T, M> propertyArgument = sI.ConvertToIProperty<T, M>(childNode, interpretedObject);
                  if (propertyArgument == null)
                  {
                     // A single child that cannot be converted makes the whole command return
                     // null, and the partly built formatProperty is dropped.
                     return null;
                  }

                  formatProperty.AddProperty(propertyArgument);
               }

               return formatProperty;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the generic property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetGenericPropertyInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Creates a GenericObjectProperty from a property name and a list of extra arguments.
         DocumentedCommand command = new DocumentedCommand("Create a GenericObjectProperty");
         command.AddArgument<string>("PropertyName", "Name of the IProperty to be used in GenericObjectProperty", null);
         command.AddMultiRole<object>("AddArg", "Additional argument the GenericObjectProperty", null);
         command.SetReturn<GenericObjectProperty<T, R>>("Instance of GenericObjectProperty", null);
         command.AddIndex("Creation", "IProperty");

         command.CommandFunctor = (node) =>
            {
               // The property name can come from the attribute or from a PropertyName child. If it
               // is given neither way it stays null and is passed to the constructor as is.
               string propertyName = sI.GetStringAttribute(node, "PropertyName", null);
               List<object> additionalArguments = new List<object>();

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);

                  switch (roleString)
                  {
                     case "PropertyName":
                        {
                           propertyName = sI.ConvertToString(interpretedObject);
                           break;
                        }
                     case "AddArg":
                        {
                           // AddArg values are kept unconverted and in document order.
                           additionalArguments.Add(interpretedObject);
                           break;
                        }
                  }
               }

               GenericObjectProperty<T, R> genericProperty = new GenericObjectProperty<T, R>(propertyName, additionalArguments);

               return genericProperty;
            }
         ;

         return command;
      }

      /// <summary>
      ///
      /// </summary>
      /// <param name="si"></param>
      /// <returns></returns>
      public static DocumentedCommand GetCreateAdditionalInformationWrapperPropertyCommand<T, R>(SimpleInterpreter sI)
      {
         // Wraps a base property in a SimpleProperty created with a dictionary. The command text
         // describes the result as behaving like the base property while also accepting
         // AdditionalInformation.
         DocumentedCommand command = new DocumentedCommand("Create IProperty behaving as given IProperty but allows to set AdditionalInformation");
         command.AddRole<IProperty<T, R>>("BaseProperty", "IProperty used a basis for created IProperty", null);
         command.SetReturn<IProperty<T, R>>("IProperty ", null);

         command.CommandFunctor = (node) =>
            {
               IProperty<T, R> baseProperty = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);

                  switch (roleString)
                  {
                     case "BaseProperty":
                        {
                           baseProperty = sI.ConvertToIProperty<T, R>(childNode, interpretedObject);
                           break;
                        }
                  }
               }

               // The base property is required; without it the command returns null.
               if (baseProperty == null)
               {
                  return null;
               }

               return SimpleProperty<T, R>.CreateWithDictionary(baseProperty);
            }
         ;

         return command;
      }

      /// <summary>
      ///
      /// </summary>
      /// <param name="si"></param>
      /// <returns></returns>
      public static DocumentedCommand GetCreateSimplePropertyCommand<T, R>(SimpleInterpreter sI)
      {
         DocumentedCommand command = new DocumentedCommand("Create SimpleProperty instance");
         command.SetReturn<SimpleProperty<T, R>>("New SimpleProperty instance", null);
         command.AddIndex("Creation", "IProperty");

         command.CommandFunctor = (node) =>
            {
               // The node is ignored, and each call returns a new, unconfigured SimpleProperty.
               return new SimpleProperty<T, R>();
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the inherit property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetInheritPropertyInterpreterFunction<T, M, R>(SimpleInterpreter sI)
      {
         // Gathers the pieces of an InheritProperty from role children. Values are inherited along
         // a forest when the base value is judged invalid.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that represents information inherited from a hierarchy");
         command.AddRole<IProperty<T, M>>("BaseProperty", "IProperty that represents the basic information from which is inherited", null);
         command.AddRole<Functor<T, M, bool>>("IsValidFunctor", "Functor used to determine if a value is valid or if the real value has to be inherited", null);
         command.AddRole<IForest<T>>("InheritanceForst", "IForest along which the inheritance takes place", null);
         command.AddRole<Functor<T, M, R>>("NewValueFunctor", "Functor used to calculate a new value based on the value returned by BaseProperty", null);
         command.AddRole<Functor<T, M, R>>("NewInvalidFunctor", "Functor used to ???", null);
         // typeof(T) is written into the role description at registration time. For example, T =
         // string produces "System.String".
         command.AddRole<IEqualityComparer<T>>("EqualityComparer", "IEqualityComparer used to compare elements of " + typeof(T).ToString(), null);
         command.SetReturn<IProperty<T, R>>("IProperty that represents inherited information based on BaseProperty and InheritanceForest", null);
         command.AddIndex("Creation", "IProperty", "Inherit");

         command.CommandFunctor = (node) =>
            {
               // None of these is required. Any piece left null is passed to the InheritProperty
               // constructor unchanged.
               IProperty<T, M> baseProperty = null;
               Functor<T, M, bool> isValidFunctor = null;
               IForest<T> inheritFullTree = null;
               Functor<T, M, R> newValueFunctor = null;
               Functor<T, M, R> newInvalidFunctor = null;
               IEqualityComparer<T> equalityComparer = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);
                  switch (roleString)
                  {
                     case "BaseProperty":
                        {
                           baseProperty = sI.ConvertToIProperty<T, M>(childNode, interpretedObject);
                           break;
                        }
                     case "IsValidFunctor":
                        {
                           // A Functor<T,M,bool> is used as it is. Otherwise the value is tried as
                           // a predicate on M alone, which is then wrapped so that the element
                           // argument is ignored.
                           isValidFunctor = interpretedObject as Functor<T, M, bool>;
                           
                           if (isValidFunctor == null && interpretedObject != null)
                           {
                                 Functor<M, bool> functorMBool = sI.ConvertToFunctorToBool<M>(childNode, interpretedObject);
                               if (functorMBool != null)
                                {
                                   // Example: a predicate m => m != null becomes (t, m) => m !=
                                   // null, which gives the same answer for every element t.
                                   isValidFunctor = (t, m) => functorMBool(m);
                                }
                           }
                           break;
                        }
                     // The role is accepted as registered ('InheritanceForst') and as 'InheritanceForest'.
                     case "InheritanceForst":
                     case "InheritanceForest":
                        {
                           // The last forest child wins, whichever of the two spellings it uses.
                           inheritFullTree = sI.ConvertToIForest<T>(childNode, interpretedObject);
                           break;
                        }
                     case "NewValueFunctor":
                        {
                           // ConvertComplex1 applies the same two-step acceptance as
                           // IsValidFunctor, producing a functor that returns R.
                           newValueFunctor = ConvertComplex1<T, M, R>(sI, childNode, interpretedObject);
                           
                           break;
                        }
                     case "NewInvalidFunctor":
                        {
                            // NewInvalidFunctor is converted exactly as NewValueFunctor is.
                            newInvalidFunctor = ConvertComplex1<T, M, R>(sI, childNode, interpretedObject);
                            break;
                        }
                     case "EqualityComparer":
                        {
                           // A comparer of the wrong type leaves equalityComparer null.
                           equalityComparer = interpretedObject as IEqualityComparer<T>;
                           break;
                        }
                  }
               }

               InheritProperty<T, M, R> inherit = new InheritProperty<T, M, R>(baseProperty, isValidFunctor, inheritFullTree, newValueFunctor, newInvalidFunctor, equalityComparer);

               return inherit;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the is leaf property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetIsLeafPropertyInterpreterFunction<T>(SimpleInterpreter sI)
      {
         // Creates a property that reports whether an element is a leaf of a given forest,
         // optionally inverted.
         DocumentedCommand command = new DocumentedCommand("Return IProperty that determines if an element is a leaf element in an IForest");
         command.AddArgument<bool>("Invert", "Invert the created IProperty", null);
         command.AddRole<IForest<T>>("Forest", "Forest used to determine if an element is leaf element", null);
         command.SetReturn<IProperty<T, bool>>("IProperty calculating if an element of Forest is a leaf element", null);
         command.AddIndex("Creation", "IProperty", "IForest", "Leaf");

         command.CommandFunctor = (node) =>
            {
               bool invert = sI.GetBoolAttribute(node, "Invert", false);

               IForest<T> readForest = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString;
                  // A child with no role or an unknown role is also read as the forest, so the
                  // last forest-like child decides which forest is used.
                  switch ((roleString = sI.GetRoleAttribute(childNode)))
                  {
                     case "Invert":
                        {
                           invert = sI.ConvertToBool(interpretedObject);
                           break;
                        }
                     case "Forest":
                        {
                           readForest = sI.ConvertToIForest<T>(childNode, interpretedObject);
                           break;
                        }

                     default:
                        {
                           readForest = sI.ConvertToIForest<T>(childNode, interpretedObject);
                           break;
                        }
                  }
               }

               // The forest is required, and null is returned without it.
               if (readForest == null)
               {
                  return null;
               }

               // Inversion is passed to IsLeafProperty through its Invert setting rather than
               // applied here.
               return new IsLeafProperty<T>(readForest) { Invert = invert };
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the localize property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetLocalizePropertyInterpreterFunction(SimpleInterpreter sI)
      {
         // Creates a LocalizeProperty. Every setting has a default, so a bare node is enough.
         DocumentedCommand command = new DocumentedCommand("IProperty representing localization of other IProperty");
         command.AddArgument<string>("StaticEnv", "StaticEnv used for localization", null);
         command.AddArgument<string>("DynamicEnv", "DynamicEnv used for localization", null);
         command.AddArgument<string>("LocalizationProp", "Name of localization prop", null);
         command.AddMultiRole<object>("AddArg", "Additional argument for localization", null);
         command.SetReturn<IProperty<object, object>>("IProperty that returns the localized value", null);
         command.AddIndex("Creation", "IProperty", "Localization");
         command.CommandFunctor = (node) =>
            {
               // Both environments default to "LocalizeProperty", and the localization property
               // defaults to Localization.TextProperty. Attributes override these defaults, and
               // role children override the attributes.
               string staticEnv = sI.GetStringAttribute(node, "StaticEnv", "LocalizeProperty");
               string dynamicEnv = sI.GetStringAttribute(node, "DynamicEnv", "LocalizeProperty");
               string locProp = sI.GetStringAttribute(node, "LocalizationProp", Localization.TextProperty);
               // AddArg values are collected in document order into a non-generic IList, which is
               // what the LocalizeProperty constructor receives.
               IList additionalInformation = new List<object>();
               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString;
                  switch ((roleString = sI.GetRoleAttribute(childNode)))
                  {
                     case "StaticEnv":
                        staticEnv = sI.ConvertToString(interpretedObject);
                        break;

                     case "DynamicEnv":
                        dynamicEnv = sI.ConvertToString(interpretedObject);
                        break;

                     case "LocalizationProp":
                        locProp = sI.ConvertToString(interpretedObject);
                        break;

                     case "AddArg":
                        additionalInformation.Add(interpretedObject);
                        break;
                  }
               }
               // This command never returns null; whatever was collected is used.
               return new LocalizeProperty(staticEnv, dynamicEnv, locProp, additionalInformation);
            };

         return command;
      }

      /// <summary>
      /// Gets the n tuple prop interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetNTuplePropInterpreterFunction<T, M, R>(SimpleInterpreter sI)
      {
         // Combines several element-to-M properties into one property whose value holds one entry
         // from each of them.
         DocumentedCommand command = new DocumentedCommand("Create an NTuple IProperty prop combining many single IProperty");
         // The long description is assembled from the type names when the command is registered,
         // so each registered type combination describes its own types.
         command.LongDescription = "Create an IProperty from " + typeof(T).ToString() + " to " + typeof(R).ToString() + "that combines many IProperty from " + typeof(T).ToString() + " to " + typeof(M).ToString() + ". prop actually returns an NTuple over " + typeof(M).ToString() + " where each entry has been calculated by one of the provided IProperty.";
         command.AddPositionalArgument<IProperty<T, M>>("IProperty combined into NTuple", null);
         command.SetReturn<IProperty<T, R>>("IProperty combining the specified IProperty into an NTuple", null);
         command.AddIndex("Creation", "IProperty");

         command.CommandFunctor = node =>
            {
               NTupleProperty<T, M, R> nTupleProperty = new NTupleProperty<T, M, R>();

               // Children are positional: each child becomes the next component whatever its role,
               // so component order follows document order.
               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);

                  nTupleProperty.AddProperty(sI.ConvertToIProperty<T, M>(childNode, interpretedObject));
               }

               // Each created NTupleProperty gets its own dictionary, so AdditionalInformation is
               // not shared between properties made by separate runs of this command.
               ExtendedDictionary<string, object> extensions = new ExtendedDictionary<string, object>();

               // Both the read functor and the write functor are bound to the same dictionary
               // instance.
               nTupleProperty.AdditionalInformationFunctor = extensions.Apply;
               nTupleProperty.SetAdditionalInformationFunctor = extensions.Set;

               return nTupleProperty;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the set property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetSetPropertyInterpreterFunction<T, R>(SimpleInterpreter sI)
      {
         // Writes values for many elements into one property inside a single write transaction. It
         // returns one success flag per attempted write.
         DocumentedCommand command = new DocumentedCommand("Set an arbitrary number of values for an IProperty in one go");

         command.LongDescription = "This commands gets an IProperty Property, a functor Functor from which specifies the intended assignment of values and elements for which the value that Property associates with them has to be changed. The command then changes the association defined by Property in one write transaction.";
         command.AddAttribute<R>("ConstantValue", "Constant value used to specify Functor", null);
         command.AddRole<Functor<T, R>>("Functor", "Functor to calculate value to be associated with an element", null);
         command.AddRole<IProperty<T, R>>("Property", "IProperty to set the values for", null);
         command.AddMultiRole<IEnumerable<T>>("Elements", "Add sequence of elements for which to set the value", null);
         command.AddMultiRole<T>("Element", "Add an element for which to set the value", null);
         command.SetReturn<IEnumerable<bool>>("Sequence of bool values indicating the success of setting the values", null);
         command.AddIndex("IProperty", "Transaction");

         command.CommandFunctor = (node) =>
            {
               IProperty<T, R> passedProperty = null;

               // elements is added to the sequence list before any child is read and is filled
               // later by Element children, through the same reference.
               List<T> elements = new List<T>();
               List<IEnumerable<T>> passedElementSequences = new List<IEnumerable<T>>();
               // As a result, single Element values are always written before any Elements
               // sequence, wherever they appear. For example, Elements=[a,b] followed by Element=c
               // writes c, a, b, in that order.
               passedElementSequences.Add(elements);

               Functor<T, R> valueFunctor = null;

               string constantValueString;
               // ConstantValue is parsed with the type service for R. For example, with R = int,
               // "7" makes every element get 7. If parsing fails, valueFunctor stays null unless a
               // Functor child supplies one.
               if (sI.HasAttribute(node, "ConstantValue", out constantValueString))
               {
                  IType type = ITypeServicePoint.TypeForType(typeof(R));
                  object valueObject;
                  if (type != null && type.TryStringToValue(constantValueString, out valueObject))
                  {
                     R constantValue = (R)valueObject;

                     valueFunctor = (v => constantValue);
                  }
               }

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString;
                  switch ((roleString = sI.GetRoleAttribute(childNode)))
                  {
                     case "Functor":
                        {
                           // A Functor child replaces any constant-value functor built from the
                           // attribute.
                           valueFunctor = sI.ConvertToFunctor<T, R>(childNode, interpretedObject);
                           break;
                        }
                     case "Property":
                        {
                           passedProperty = sI.ConvertToIProperty<T, R>(childNode, interpretedObject);
                           break;
                        }
                     case "Elements":
                        {
                           // Each sequence is kept as its own entry, and entries that are null are
                           // skipped during writing.
                           passedElementSequences.Add(sI.ConvertToIEnumerable<T>(childNode, interpretedObject));
                           break;
                        }
                     case "Element":
                        {
                           // This is a direct cast, so an Element child whose value is not a T
                           // throws InvalidCastException.
                           elements.Add((T)interpretedObject);
                           break;
                        }
                  }
               }

               // Both the target property and a value source are needed before anything is
               // written.
               if (passedProperty == null || valueFunctor == null)
               {
                  return null;
               }

               // we don't want to have GetterFunction as parameter, so we need a setter functor that can be applied to a pair newElement-value
               // because of the structure of the used more simplistic IFunction type
               IFunction<Pair<T, R>, bool> propertySetterFunction = passedProperty.SetterFunction;

               // A property with no setter cannot be written, so null is returned before any
               // transaction is opened.
               if (propertySetterFunction == null)
               {
                  return null;
               }

               // The transaction opens only after every early return, so those returns never leave
               // a transaction open.
               ITransactionInstance ti = passedProperty.BeginWriteTransaction();

               try
               {
                  // Results go into a List inside the try, so every setter call has run before the
                  // finally ends the transaction. A lazily produced sequence would run only after
                  // the transaction was closed.
                  List<bool> returnList = new List<bool>();

                  foreach (IEnumerable<T> elementSequence in passedElementSequences)
                  {
                     if (elementSequence != null)
                     {
                        foreach (T element in elementSequence)
                        {
                           // valueFunctor is called once per occurrence, so an element listed
                           // twice is written twice and yields two flags.
                           returnList.Add(propertySetterFunction.Apply(new Pair<T, R>(element, valueFunctor(element))));
                        }
                     }
                  }

                  return returnList;
               }
               finally
               {
                  // This runs both on success and when a setter or functor throws, so the write
                  // transaction is ended in either case.
                  passedProperty.EndWriteTransaction(ti);
               }
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the bypass property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetBypassPropertyInterpreterFunction<T, R, T1, R1>(SimpleInterpreter sI)
      {
         DocumentedCommand command = new DocumentedCommand("Create a BypassProperty");
         command.AddRole<IProperty<T1, R1>>("BaseProperty", "IProperty that does the basic calculations", null);
         command.SetReturn<IProperty<Pair<T, R>, R>>("IProperty that applies BaseProperty to the first entry and if this returns null return the second entry", null);
         command.AddIndex("Creation", "IProperty");

         command.CommandFunctor = (node) =>
            {
               IProperty<T1, R1> baseProperty = null;

               BypassProperty<T, R, T1, R1> bypassProperty = new BypassProperty<T, R, T1, R1>(baseProperty);

               return bypassProperty;
            }
         ;

         return command;
      }

      /// <summary>
      /// Gets the concat type to string property interpreter function.
      /// </summary>
      /// <param name="si">The si.</param>
      /// <returns></returns>
      public static DocumentedCommand GetConcatTypeToStringPropertyDocumentedCommand<T, R>(SimpleInterpreter sI)
      {
         // Wraps a base property using PropertyCreator so that type-to-string information is
         // concatenated onto the base property's result.
         DocumentedCommand command = new DocumentedCommand("Create IProperty that the ValueToString conversion of its own type to its result");
         command.AddRole<IProperty<T, R>>("BaseProperty", "IProperty to which its own type is concatenated", null);
         command.SetReturn<IProperty<T, object>>("Concatenation of BaseProperty with type information of BaseProperty", null);
         command.AddIndex("Creation", "IProperty", "Concatenation");

         command.CommandFunctor = (node) =>
            {
               IProperty<T, R> baseProperty = null;

               foreach (XmlNode childNode in node.ChildNodes)
               {
                  object interpretedObject = sI.Interpret(childNode);
                  string roleString = sI.GetRoleAttribute(childNode);
                  switch (roleString)
                  {
                     case "BaseProperty":
                        {
                           // The last BaseProperty child wins, and children with other roles are
                           // ignored.
                           baseProperty = sI.ConvertToIProperty<T, R>(childNode, interpretedObject);
                           break;
                        }
                  }
               }

               // baseProperty is still null here when no BaseProperty child was given, and it is
               // passed to PropertyCreator as it is.
               return PropertyCreator.ConcatTypeToStringProperty(baseProperty);
            }
         ;

         return command;
      }

      /// <summary>
      /// Converts an interpreted object into a functor taking an element and a value,
      /// either directly or by wrapping a functor that only takes the value.
      /// </summary>
      private static Functor<T, M, R> ConvertComplex1<T, M, R>(SimpleInterpreter sI, XmlNode node, object obj)
      {
         // A functor that already takes both the element and the value is returned unchanged.
         Functor<T, M, R> complexFunctor = obj as Functor<T, M, R>;
         if (complexFunctor != null)
         {
            return complexFunctor;
         }

         // As a fallback, the interpreter tries to convert the value into a functor on the value
         // alone. The wrapper then discards the element argument.
         Functor<M, R> valueFunctor = sI.ConvertToFunctor<M, R>(node, obj);
         if (valueFunctor != null)
         {
            return (t, m) => valueFunctor(m);
         }

         // If neither form fits, null is returned and the caller's functor stays unset.
         return null;
      }
   }
}
