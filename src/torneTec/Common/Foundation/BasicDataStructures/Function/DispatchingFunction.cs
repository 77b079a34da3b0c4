/*
 * Implements a function by asking a dispatcher delegate which IFunction should handle each input,
 * then forwarding the call to it. The dispatcher runs on every call and is not cached, so
 * different inputs can reach different implementations. Membership tests dispatch on the pair's
 * first element and call IsIn on the chosen function viewed as an IRelation.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
namespace torneTec.Common.Foundation.BasicDataStructures.Function {
  public class DispatchingFunction<T,R> : FunctionBase<T,R> {
    private readonly Functor<T,IFunction<T,R>> f_Dispatcher;
    public DispatchingFunction(Functor<T,IFunction<T,R>> f){
      // The delegate is readonly and fixed at construction.
      f_Dispatcher=f;
    }
    public override R Apply(T t) {
      // The dispatcher and the chosen function both receive the same t, so the choice can depend
      // on the input's value.
      return f_Dispatcher(t).Apply(t);
    }
    public override IEnumerable<R> GetRelatedForward(T t) {
      return f_Dispatcher(t).GetRelatedForward(t);;
    }
    public override IEnumerable<Common.Foundation.FundamentalTypes.Bool3> IsIn(IEnumerable<Common.Foundation.FundamentalTypes.Pair<T,R>> eN) {
      // Evaluated lazily, with one dispatch per pair as the results are read, so pairs with
      // different first elements can be checked by different relations.
      foreach (Common.Foundation.FundamentalTypes.Pair<T,R> p1 in eN) {
        yield return ((torneTec.Common.Foundation.BasicDataStructureInterfaces.IRelation<T,R>)f_Dispatcher(p1.First)).IsIn(p1);
      }
    }
    public override Common.Foundation.FundamentalTypes.Bool3 IsIn(Common.Foundation.FundamentalTypes.Pair<T,R> v) {
      // Only v.First selects the relation. The second element plays no part in choosing the
      // implementation.
      return ((torneTec.Common.Foundation.BasicDataStructureInterfaces.IRelation<T,R>)f_Dispatcher(v.First)).IsIn(v);
    }
    public override Common.Foundation.FundamentalTypes.Bool3 IsIn(T t1, R t2) {
      return ((torneTec.Common.Foundation.BasicDataStructureInterfaces.IRelation<T,R>)f_Dispatcher(t1)).IsIn(t1,t2);
    }
  }
}
