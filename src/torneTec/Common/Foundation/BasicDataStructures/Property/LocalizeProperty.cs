/*
 * Exposes a read-only property whose getter function passes each object to Localization.Localize1.
 * The static environment, dynamic environment, localization property name and extra arguments
 * captured at construction go along with it.
 */
using System;
using System.Collections.Generic;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Function;

namespace torneTec.Common.Foundation.BasicDataStructures.Property
{
    public class LocalizeProperty : PropertyBase<object, object>
    {
        string staticEnv = null;
        string dynamicEnv = null;
        string localizationProperty = null;
        System.Collections.IList addArgs = null;

        public LocalizeProperty(string staticEnv, string dynEnv, string localizationProp, System.Collections.IList addArgs)
        {
            this.staticEnv = staticEnv;
            this.dynamicEnv = dynEnv;
            this.localizationProperty = localizationProp;
            this.addArgs = addArgs;
        }

        #region PropertyBase<object,object> Members

        public override IFunction<object, object> GetterFunction
        {
            get
            {
                // A new wrapper around Apply is built on every read, and Apply reads the fields at
                // call time, so all returned functions share the current settings.
                SimpleFunction<object, object> f = new SimpleFunction<object, object>(new Functor<object, object>(Apply));
                return f;
            }
            set
            {
                // The getter is fixed to localization; any attempt to replace it always throws.
                throw new Exception("Setting GetterFunction not supported");
            }
        }
        private object Apply(object t)
        {
            return torneTec.Common.Foundation.BasicDataStructureInterfaces.Localization.Localize1(t, staticEnv, dynamicEnv, localizationProperty, addArgs);
        }

        #endregion
        #region IDisposable member

        /// <summary>
        /// Clears the captured settings, so a getter function obtained earlier would then pass
        /// nulls to Localize1.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            staticEnv = null;
            dynamicEnv = null;
            localizationProperty = null;
            addArgs = null;
        }

        #endregion
    }
}
