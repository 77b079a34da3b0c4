using System;
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.GraphAlgorithms
{
  /// <summary>
  /// The class instrumentalizes another collaboration to perform a parallel run to check a list of elements against a limited number of resources.
  /// This class is especially designed to recursively check a ordered list of possible solutions against a set of resources.
  /// The algorithm applies a "SearchFunctior" to an ordered set of elements to check them against a set of given resources.
  /// The elements are to be checked in the very order as they are stored in the list. The entire list must not be reordered.
  /// If an element can be added to the resources, the algorithm proceeds to the next element. If no further element exists, to algorithm terminates.
  /// If an element can not be added to the resources, the algorithm backtracks to the last successful element and tries to use another element
  /// to substitute the element that failed the test. Also, all other substitutable and valid elements, i.e. elements that pass the test are checked in turn.
  /// Since all elements are checked on the same set of resources, the algorithm also considers the order of the elements. The order determines the
  /// scheduling order of the elements as if they where checked against the resources in some kind of time-dependent manner.
  /// If all elements have passed the test, the algorithm reports successful execution.
  /// The algortihm ends, when either, all combinations (or enough) are found, when all combinations are checked or if the algorithm is aborted by the
  /// caller. 
  /// Let's have a look at the main elements of the algorithm:
  /// First, you have the given elements. Let's consider them as a list of equivalence classes. Per class we can pick one element,
  /// thus creating a solution. To make things easier, the algorithm picks an element to check from each class in an ordered manner.
  /// <para>The algorithm is capable of testing the list of elements against the resources. There's one algorithm function that
  /// recursively performs the test. For this, each element of the given list of elements is checked on the resources in the
  /// very order as the elements are stored in the given list. Since the preferred order of elements determines the permutations
  /// of how we build different combinations, we do not change the order of the list elements. However, we work of a list of
  /// pointers pointing to the elements in the list of elements. The pointer list can be sorted as needed by the user.</para>
  /// <para>The checking function starts at the first pointer in the pointer list. Per pointer, we check, if we can add the solution
  /// represented by the pointer to the resources. If we are sucessful, we go the next pointer in the pointer list and try to check
  /// this element against the resources; resources are than the old resources plus the changes of adding the last element. If, after we have
  /// checked the entire element list against the resources, we haven't used up the resources, then we have found a solution.
  /// If we go down the pointer list, but can't pass a test for a particular element, because we have used up the resources, we backtrack
  /// and try the next equivalent element of the equivalence class of the last element. If there is no such equivalent element, or we have
  /// reached the end of the element list, we terminate this instance of the function. The last instance ends, when we have examined
  /// all elements of the class.</para>
  /// <para>The term "equivalence element" needs some more explanation: Since most of the time, multiple elments provoke the same changes to the resources,
  /// we only have to perform one check for these elements. We can consider them as a whole in the element list. Thus, an equivalence class is a collection
  /// of elements provoking the very same changes to the resources.</para>
  /// </summary>
  public class MapToResources<Elems, Resources>
  {
    /// <summary>
    /// This is the main method.
    /// </summary>
    /// <typeparam name="Change">The changes applied to resources for some progress</typeparam>
    /// <param name="elems">The element list</param>
    /// <param name="currentElemIndex">The pointer list</param>
    /// <param name="resources">The resources</param>
    /// <param name="finder">The function object that checks an element against the pointer list.</param>
    /// <param name="manipulator">The function object that alters the resources as a side-effect steering the search.</param>
    /// <returns>A completion report: if true, we have checked all elements succesfully since the last resources and can't perform any further tests to attach more elements.</returns>
    public bool Apply<Change>(IList<Elems> elems, int currentElemIndex, Resources resources, Functor<Resources, Elems, IEnumerable<Change>> finder, IBackForthManipulator<Resources, Change> manipulator)
    {
      // get next element
      if (currentElemIndex >= elems.Count)
      { // no further elements!
        // all elements have been added to the resources
        return true;
      }
      // create alternatives
      IEnumerable<Change> changes = finder.Invoke(resources, elems[currentElemIndex]);
      // handle alternative changes
      foreach (Change c in changes)
      {
        // go one way with the resources, i.e. improve a situation: use up some resources
        Resources ir = manipulator.Apply(resources, c);
        // check for next element and get new resources back 
        bool success = Apply(elems, currentElemIndex + 1, ir, finder, manipulator);
        // go back, i.e. restore improved situation: restore the used resources 
        resources = manipulator.Revert(ir, resources, c);
        // if the next elements could be handled, a solution is found; else try the next alternative
        if (success)
          return true;
      }
      // no alternative of this element fits the resources
      return false;
    }

  }
}
