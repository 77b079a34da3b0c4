using System.Xml;
using torneTec.Common.Foundation.BasicDataStructures.SignalChain;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
	/// <summary>
	/// This class defines some commands to create and handle SignalChain types.
	/// </summary>
    public static class SignalChainCommands
    {
        /// <summary>
        /// Returns the given object as an IForest in case this is possible or null otherwise.
        /// </summary>
        /// <typeparam name="T">Specifies the hash type</typeparam>
        /// <param name="sI">Specifies the simple interpreter</param>
        /// <param name="node">Specifies the node</param>
        /// <param name="v">Specifies the object</param>
        /// <returns>Returns the given object as an IForest <T></T>in case this is possible or 
        /// null otherwise.</returns>
        public static IForest<T> GetAsForest<T>(SimpleInterpreter sI, System.Xml.XmlNode node, object v)
		{
			// Returns null rather than throwing when v is not a forest of T; sI and node are not
			// used.
			return v as IForest<T>;
		}

		/// <summary>
		/// The command for the simple interpreter
		/// </summary> 
        /// <typeparam name="T">Specifies the hash type</typeparam>
		/// <param name="sI">Specifies the simple interpreter</param>
		/// <param name="nameConverterFunctor">
        /// Specifies a function to respect name spaces
        /// </param>
        public static void AddCommands<T>(SimpleInterpreter sI, Functor<string, string> nameConverterFunctor)
		{
			// The command name goes through nameConverterFunctor, so the registered name can carry
			// a namespace prefix.
			sI.AddInterpreterFunctor(nameConverterFunctor("CreateForestBasedSignalChain"), CreateForestBasedSignalChainInterpreterFunction<T>(sI));
		}

        /// <summary>
        /// Returns the created functor
        /// </summary>
        /// <typeparam name="T">Specifies the hash type</typeparam>
        /// <param name="sI">Specifies the simple interpreter</param>
        /// <returns></returns>
        public static Functor<XmlNode, object> CreateForestBasedSignalChainInterpreterFunction<T>(SimpleInterpreter sI) 
		{			
			Functor<XmlNode, object> func = delegate(XmlNode node) 
			{
				System.Collections.Generic.List<IForest<T>> columns = new System.Collections.Generic.List<IForest<T>>();
				IForest<T> LeftPinForest = null;			
				IForest<T> RightPinForest = null;			
				IForest<T> ConnectionsOfPinForest = null;	
				IForest<T> PinForestOfConnectionForest = null;			

                IProperty<T, IPinDirection> PinDirectionProperty = null;
				
				foreach (XmlNode currentNode in node.ChildNodes) 
				{
					// Every child is interpreted before its role is read, so a child with an
					// unknown role still runs its side effects.
					object v = sI.Interpret(currentNode);	
					string role = sI.GetRoleAttribute(currentNode);
					switch(role) 
					{
						case "LeftPinForest":
							LeftPinForest = GetAsForest<T>(sI, currentNode, v);
							break;
						case "RightPinForest":
							RightPinForest = GetAsForest<T>(sI, currentNode, v);
							break;
						case "ConnectionsOfPinForest":
							ConnectionsOfPinForest = GetAsForest<T>(sI, currentNode, v);	
							break;
						case "PinsOfConnectionForest":
							PinForestOfConnectionForest = GetAsForest<T>(sI, currentNode, v);	
							break;
                        case "PinDirectionProperty":
                        case "PinDirectionFunction":
                            // Both role names set the same property; if both appear, the later
                            // child wins.
                            PinDirectionProperty = sI.ConvertToIProperty<T, IPinDirection>(currentNode, v);
                            break;
						default:	
							// A child without a known role becomes a column only if it is a forest
							// of T; other results are dropped without notice.
							IForest<T> currentForest = GetAsForest<T>(sI, currentNode, v);
							if (currentForest != null) 
							{
								columns.Add(currentForest);
							} 
							break;
					}
				}				
				
				ForestBasedSignalChain<T> sC = new ForestBasedSignalChain<T>();			
				
				foreach (IForest<T> curCol in columns) 
				{
					// Columns are added in document order of the XML children.
					sC.AddColumn(curCol);
				}
				sC.LeftPinForest = LeftPinForest;
				sC.RightPinForest = RightPinForest;
				sC.ConnectionsOfPinForest = ConnectionsOfPinForest;
				// If no separate pins-of-connection forest is given, the connections-of-pin forest
				// is used for both directions.
				if (PinForestOfConnectionForest == null) 
				{
					PinForestOfConnectionForest = ConnectionsOfPinForest; 
				}			
				sC.PinsOfConnectionForest = PinForestOfConnectionForest;				
				sC.PinDirectionProperty = PinDirectionProperty;				
				return sC;		
			};
			return func;		
		}
	}
}
