/*
 * Turns its constructor argument into a resource key: the first read of Description replaces it
 * with the string stored under that key in the assembly's Descriptions resources.
 */
using System;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Reflection;
using System.Resources;

namespace DevExpress.Data {
    [AttributeUsage(AttributeTargets.All)]
    internal class DevExpressDataLocalizedDescriptionAttribute : DescriptionAttribute {
        /// <summary>
        /// Shared by every instance and created once, lazily, under the type lock.
        /// </summary>
        static ResourceManager rm;
        bool loaded;
        public DevExpressDataLocalizedDescriptionAttribute(string name)
            : base(name) {
        }
        public override string Description {
            get {
                if (!loaded) {
                    // Set first so each instance looks up its text only once.
                    loaded = true;
                    if (rm == null) {
                        lock (typeof(DevExpressDataLocalizedDescriptionAttribute)) {
                            if (rm == null)
                                rm = new ResourceManager("DevExpress.Data.Descriptions", typeof(DevExpressDataLocalizedDescriptionAttribute).Assembly);
                        }
                    }
                    // base.Description still returns the key here; assigning DescriptionValue
                    // makes later reads return the looked-up text.
                    DescriptionValue = rm.GetString(base.Description);
                }
                return base.Description;
            }
        }
    }
}
