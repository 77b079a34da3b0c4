/*
 * Property whose value is a string built by string.Format, where placeholder {i} is filled with
 * the i-th added sub-property's value for the same input. A change in any sub-property is raised
 * again as a change of this property, since the formatted text depends on all of them.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;

namespace torneTec.Common.Foundation.BasicDataStructures.Property {

    public class FormatProperty<T, M, R> : SimpleProperty<T, R> {
        private string m_FormatString;
        /// <summary>
        /// When non-empty, each occurrence in the formatted text is replaced by a newline, so "a|b"
        /// with "|" gives "a" and "b" on two lines.
        /// </summary>
        private string m_LineBreakString;
        private List<IProperty<T, M>> m_Properties;

#region Properties
        public string LineBreakString {
            get {
                return m_LineBreakString;
            }
            set {
                m_LineBreakString = value;
            }
        }
#endregion
#region Constructors
        public FormatProperty(string formatString) {
            if (formatString == null)
                formatString = "";
            this.m_FormatString = formatString;
            this.m_Properties = new List<IProperty<T, M>>();
            // Apply becomes this property's getter, so the value is recomputed from the
            // sub-properties on each read.
            this.SetGetterFunction(new Functor<T, R>(Apply));
        }
#endregion
#region Methods
        /// <summary>
        /// Appends the sub-property that fills the next placeholder; its changes are passed on.
        /// </summary>
        public void AddProperty(IProperty<T, M> prop) {
            this.m_Properties.Add(prop);
            prop.Changed += PropertyEventHandler;
            this.RaiseEvent(null);
        }

        private void PropertyEventHandler(object prop, PropertyChangedEventArgs<T, M> e) {
            // Raises the sub-property's change again for this property, because the formatted
            // result depends on every sub-property.
            SimplePropertyChangedEventArgs<T, R> args = SimplePropertyChangedEventArgs<T, R>.CreateForAll<M>(e);
            this.RaiseEvent(args);
        }

        private R Apply(T t) {
            // Values follow the order of AddProperty calls; string.Format throws FormatException
            // if the format string refers to more placeholders than there are properties.
            object[] values = new object[m_Properties.Count];
            for (int i = 0; i < m_Properties.Count; i++) {
                values[i] = m_Properties[i].GetterFunction.Apply(t);
            }
            string s = string.Format(m_FormatString, values);
            if (!string.IsNullOrEmpty(m_LineBreakString))
                s = s.Replace(m_LineBreakString, "\n");
            // The result is a string, so this cast succeeds only when R is string or object.
            return (R)(object)s;
        }
#endregion
    }
}
