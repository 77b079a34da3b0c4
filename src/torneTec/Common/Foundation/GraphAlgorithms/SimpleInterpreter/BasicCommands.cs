using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter;

namespace torneTec.Common.Foundation.GraphAlgorithms.SimpleInterpreter
{
  /// <summary>
  /// The class serves as a commands family to add the graph algorithms, here: DepthFirstSearch, to an instance of the SimpleInterpreter
  /// <para>Use the static helper method AddCommands to add the commands using a specific template type to an instance of
  /// the SimpleInterpreter.</para>
  /// <para>Note, that the template type is implemented to serve as a graph using "strings" as nodes. Thus, you can apply
  /// the commands here with a graph type of string.</para>
  /// </summary>
  /// <typeparam name="T">The node type of the graph</typeparam>
  public class BasicCommands<T> : SimpleInterpreterGenericCommandBase<T>
  {
    /// <summary>
    /// Use this method to add the commands to a simple interpreter. The command labels do not use templates. The method
    /// is a convinience function to add the commands to the interpreter.
    /// </summary>
    /// <param name="sI">The simple interpreter to add the basic commands</param>
    /// <param name="nameTranslatorFunctor">The function object that translates a (tree) node used from template class T into a handle string.</param>
    public static void AddCommands(string dynEnv, BasicDataStructures.SimpleInterpreter.SimpleInterpreter sI, Functor<string, string> nameTranslatorFunctor)
    {
			BasicCommands<T> bc = new BasicCommands<T>(dynEnv,sI);
      bc.NameTranslator = nameTranslatorFunctor;
      bc.AddCommands();
    }

    public BasicCommands(string dynEnv, BasicDataStructures.SimpleInterpreter.SimpleInterpreter sI)
    : base(dynEnv, sI)
    {
    }
    public void AddCommands()
    {
      AddCommand("DepthFirstSearchDetermineVisitedNodes", InterpretDetermineVisitedNodes);
    }

    /// <summary>
    /// This object function is hooked to a command in the interpreter.
    /// It is responsible for interpreting a node "DepthFirstSearchDetermineVisitedNodes" of the input xml document highlighted by this command.
    /// This interpretation step results in a traversal of the graph applying a DFS algorithm and using a special function object to collect the visited nodes.
    /// The node must have sub nodes that describe the parameters of the traversal step.
    /// The sub nodes must have roles as follows:
    /// -the role 'Forest' is to be associated with a node carrying a grapph. The node might be of type Declaration or TemplateInstanceHandle.
    /// -the role 'StartNodes' is to be associated with a node carrying a collection of nodes to traverse the graph with. Please note that a collection consists tge type 'Collection'
    /// and sub nodes of the same type 'Collection'. A collection can carry any type of handles, but all handles in the collection have to carry types known to the FindDynamicExpressionInterpreter.
    /// <para>Use SimpleInterpreter.<see cref="BasicDataStructures.SimpleInterpreter.SimpleInterpreter.InterpretNodesAndAdjustType(object, System.Xml.XmlNode)"/> to convert and insert a final result handle.</para>
    /// </summary>
    /// <param name="node">The node to interpret</param>
    /// <returns>A handle of type IReadSet referencing the reduced nodes of the traversal step</returns>
    public Object InterpretDetermineVisitedNodes(XmlNode node)
    {
      IForest<T> f = null;
      IEnumerable<T> startNodes = null;

      // Sub-nodes without a role are skipped. If a role repeats, the last one wins.
      foreach (XmlNode xmlSubNode in node.ChildNodes)
      {
        String role;

        if ((role = GetRole(xmlSubNode)) != null)
        {
          switch (role)
          {
            case "Forest":
              f = GetIForest(xmlSubNode);
              break;
            case "StartNodes":
              startNodes = GetIEnumerable(xmlSubNode);
              break;
            default:
              break;
          }
        }
      }
      // A missing Forest role yields null instead of a result.
      if (f == null)
      {
        return null;
      }
      if (startNodes == null)
      {
        // Missing StartNodes means every top node of the forest is used.
        startNodes = f.TopNodes;
      }
      return GraphAlgorithms.DepthFirstSearch<T>.DetermineVisitedNodes(f, startNodes);
    }
  }
}
