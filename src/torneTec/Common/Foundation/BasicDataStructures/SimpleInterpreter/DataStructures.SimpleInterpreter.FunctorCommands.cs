/*
 * Registers interpreter commands that build functors. The non-generic AddCommands registers the
 * bool-to-Bool3 converter command under the name that nC derives from its base name. When run on
 * an XML node, the command reads the Invert flag and returns the matching delegate.
 */
using System.Xml;

using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.SingleLinkedCollections;
using torneTec.Common.Foundation.FundamentalTypes;
namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter
{
    public static class FunctorCommands
    {
        public static void AddCommands(SimpleInterpreter sI, Functor<string,string> nC) { 
            sI.AddInterpreterFunctor(nC.Invoke("CreateBoolToBool3Converter"),
              CreateBoolToBool3ConverterDocumentedCommand(sI));
        } 

        public static void AddCommands<T>(SimpleInterpreter sI, Functor<string,string> nC) { 
        }
        public static DocumentedCommand CreateBoolToBool3ConverterDocumentedCommand(SimpleInterpreter sI) {
            DocumentedCommand docCommand = new DocumentedCommand("Create Functor that converts bool to Bool3");
            docCommand.AddArgument<bool>("Invert", "Invert the conversion", null);
            docCommand.SetReturn<Functor<bool,Bool3>>("Functor that converts a bool into a Bool3",null);
            docCommand.AddIndex("Functor");
            docCommand.CommandFunctor = 
              delegate(XmlNode node) {
                // Invert is read first from the node's attribute and defaults to false. A child
                // whose role is Invert overrides it, and if there are several, the last one wins.
                // Every child is interpreted even when its role is unused.
                bool invert = sI.GetBoolAttribute(node, "Invert", false);
                foreach (XmlNode child in node.ChildNodes) {
                    object obj = sI.Interpret(child);
                    string role = sI.GetRoleAttribute(child);
                    switch (role) {
                        case "Invert":
                            invert = sI.ConvertToBool(obj);
                            break;
                    }
                }
                Functor<bool,Bool3>	resultFunctor;
                // Without inversion, true maps to Bool3.True and false to Bool3.False. With
                // inversion the mapping swaps, so true gives Bool3.False.
                if (!invert) { 
                    resultFunctor = 
                      delegate(bool b) { 
                          return (b ? Bool3.True : Bool3.False);
                      };
                } else {
                    resultFunctor = 
                      delegate(bool b) { 
                          return (b ? Bool3.False : Bool3.True);
                      };
                }
                return resultFunctor;
            };
            return docCommand;
        }
    }
}
