/*
 * Integer counter with bounds: Increment and Decrement move Current by one and report whether it
 * is still within Max or Min. Current is not clamped, and Min and Max start at 0 because the
 * constructor only sets Current. Example: Max 2, Current 2, Increment gives 3 and returns false.
 */
namespace torneTec.Common.Foundation.BasicDataStructures.SimpleInterpreter {
    public class Counter {
        int m_Min;
        int m_Max;
        int m_Current;
        
#region Properties
        public int Min {
            get {
                return m_Min;
            }
            set {
                m_Min = value;
            }
        }
        public int Max {
            get {
                return m_Max;
            }
            set {
                m_Max = value;
            }
        }
        public int Current {
            get {
                return m_Current;
            }
            set {
                m_Current = value;
            }
        }

#endregion
#region Constructors


        public Counter(int start) {
            this.Current = start;
        }


#endregion
#region Methods
        public bool Decrement() {
            this.Current -= 1;
            return Current >= Min;
        }
        public bool Increment() {
            this.Current += 1;
            return Current <= Max;
        }
#endregion
#region Events
#endregion

    
    }
    
}
