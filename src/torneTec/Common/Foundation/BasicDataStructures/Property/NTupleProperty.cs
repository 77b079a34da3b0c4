/*
 * Combines a list of component properties into one tuple-valued property. The getter evaluates
 * every component on the same input and packs the results, in order, into an NTuple. The setter
 * unpacks a tuple and hands each element to the setter of the component at the same position.
 * Settability is the three-valued AND of the components' answers. Components are added through
 * AddProperties in the constructor, and PropertyEventHandler re-raises a component change as a
 * change of this property.
 */
using System; 
using System.Collections.Generic; 
using System.Linq; 
using torneTec.Common.Foundation.BasicDataStructureInterfaces; 
using torneTec.Common.Foundation.BasicDataStructures.Containers; 
using torneTec.Common.Foundation.FundamentalTypes; 

namespace torneTec.Common.Foundation.BasicDataStructures.Property {
    public partial class NTupleProperty<T, M, R> : SimpleProperty<T, R> {

        private List<IProperty<T, M>> m_Properties = new List<IProperty<T, M>>();

        public NTupleProperty()
            : this(null) {
        } // NTupleProperty

        public NTupleProperty(IEnumerable<IProperty<T, M>> eN)  {
	        AddProperties(eN);
	
	        SetGetterFunction(new Functor<T, R>(Apply));
	        SetSetterFunction(new Functor<Pair<T, R>, bool>(SetValue));
	        SetSettableFunction(new Functor<T, Bool3>(IsSettable));
        } // NTupleProperty

        private R Apply(T t) {
            NTuple<M> nR = new NTuple<M>();

            foreach (IProperty<T, M> prop in m_Properties) {
	            // A null component, or one without a getter, contributes default(M), so the tuple
	            // length always equals the component count.
	            if (prop == null) {
		            nR.Add(default(M));
	            } else {
		            IFunction<T, M> ag = prop.GetterFunction;
		            if (ag == null) {
			            nR.Add(default(M));
		            } else {
			            nR.Add(ag.Apply(t));
		            }
	            }
            }

            // The tuple is cast through object, so R must be NTuple<M> or a type it is
            // reference-compatible with; otherwise the cast throws InvalidCastException.
            return (R)((object)nR);
        }

        private bool SetValue(Pair<T, R> p) {
            NTuple<M> nT = p.Second as NTuple<M>;

	        if (nT == null) {
		        return false;
	        }
	
	        // A tuple whose length differs from the component count is rejected before any
	        // component setter runs.
	        if (m_Properties.Count != nT.Count) {
		        return false;
	        }

	        List<IFunction<Pair<T, M>, bool>> list = new List<IFunction<Pair<T, M>, bool>>();

	        // All setters are gathered first, so a component without a setter makes the whole call
	        // fail before any element is written.
	        foreach (IProperty<T, M> prop in m_Properties) {
		        IFunction<Pair<T, M>, bool> af = prop.SetterFunction;
		        if (af == null) {
			        return false;
		        }
		        list.Add(af);
	        }

	        IEnumerator<M> enumeratorFromlist2 = nT.ValueList.GetEnumerator();

	        bool resultToReturn = true;
	        T t = p.First;

	        // Elements are paired with setters by position, and every setter runs even after an
	        // earlier one fails. Example: if setters return true and then false, the result is
	        // false, but the first element has already been stored.
	        foreach (IFunction<Pair<T, M>, bool> af2 in list) {
		        enumeratorFromlist2.MoveNext();
		        resultToReturn &=
                    af2.Apply(new Pair<T, M>(t, enumeratorFromlist2.Current));
	        }

	        return resultToReturn;
        }

        private Bool3 IsSettable(T t) {
            // Starts at true and ANDs in each component's answer, returning as soon as the
            // combined value becomes false.
            Bool3 bV = new Bool3(true);

	        foreach (IProperty<T, M> prop in m_Properties) {
		        IFunction<T, Bool3> settableFunction = prop.SettableFunction;
		        if (settableFunction != null) {
			        bV = bV & settableFunction.Apply(t);
			        if (!bV.IsFalse) {
				        continue;
			        }
			        return bV;
		        }
		        else {
			        // A component without a settable function counts as settable only if it has a
			        // setter; without one, the whole tuple is reported as not settable.
			        IFunction<Pair<T, M>, bool> setterFunction = prop.SetterFunction;
			        if (setterFunction == null) {
				        return Bool3.False;
			        }
		        }
	        }
	
	        return bV;
        }

        private void PropertyEventHandler(object prop, PropertyChangedEventArgs<T, M> eA) {
            RaiseEvent(null);
        }
    }
} // namespace torneTec.Common.Foundation.BasicDataStructures.Property
