/*
 * Exercises objects whose properties and children are reached by name. The kinds covered are a
 * dictionary-backed generic object, one built from IProperty instances keyed by an identifier, an
 * equality comparer driven by named equality objects, and externalized objects whose handlers are
 * looked up per object behind a decorator. Each test sets values, reads them back and counts
 * Changed events to pin down when notifications fire.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.ExternalizedObjects;
using torneTec.Common.Foundation.BasicDataStructures.GenericObject;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // generic and externalized objects
    public class ObjectsTests
    {
        [Fact]
        public void GenericObjectsStoreValuesAndReportChanges()
        {
            IGenericObject o = SimpleGenericObject.CreateWithDictionaries();
            int changes = 0;
            o.Changed += (s, e) => changes++;
            Assert.True(o.SetPropertyValue("Name", "bob"));
            Assert.Equal("bob", o.GetPropertyValue("Name"));
            Assert.Equal(1, changes);
            // Setting a value does not make its settability known, so it stays Unknown.
            Assert.True(o.GetPropertyIsSettable("Name").IsUnknown);
            Assert.True(o.SetChildren("kids", new object[] { "a" }));
            Assert.Equal(new object[] { "a" }, o.GetChildren("kids"));

            // age is a per-key store seeded with 30 for ann, so the generic object below reads
            // existing data.
            var age = SimpleProperty2<string, object>.CreateSimpleStorage();
            age.SetterFunction.Apply(new Pair<string, object>("ann", 30));
            // The lookup returns age only for Age and null for any other name, and ann is the key
            // used, so reads and writes go to age's ann entry.
            var ann = new PropertyBasedGenericObject<string, object>(n => n == "Age" ? age : null, "ann");
            int annChanges = 0;
            ann.Changed += (s, e) => annChanges++;
            Assert.Equal(30, ann.GetPropertyValue("Age"));   // reading exposes the property
            // The read just before this exposed Age, so this change is observed and annChanges
            // goes from 0 to 1.
            Assert.True(ann.SetPropertyValue("Age", 31));
            Assert.Equal(31, age.GetterFunction.Apply("ann"));
            Assert.Equal(1, annChanges);
            Assert.True(ann.SetPropertyValue("Age", 32));
            Assert.Equal(1, annChanges);   // un-exposed after the change until read again
            // Size has no property, so the read gives null, the set fails and settability is
            // definitely false rather than unknown.
            Assert.Null(ann.GetPropertyValue("Size"));
            Assert.False(ann.SetPropertyValue("Size", 1));
            Assert.True(ann.GetPropertyIsSettable("Size").IsFalse);
            // For a property-backed value, the equality object is the property instance itself.
            Assert.Same(age, ann.GetEqualityObject("Age"));
        }

        [Fact]
        public void EqualityComparerUsesTheEqualityObjects()
        {
            var key = new object();
            var a = (SimpleGenericObject)SimpleGenericObject.CreateWithDictionaries();
            var b = (SimpleGenericObject)SimpleGenericObject.CreateWithDictionaries();
            // Both objects hold the same key object under id, which is what the comparer below
            // compares.
            a.SetEqualityObject1("id", key, null);
            b.SetEqualityObject1("id", key, null);
            // The comparer reads the equality objects named id, and equal keys must also give
            // equal hash codes.
            var eq = GenericObjectServicePoint.GetEqualityComparer<object>("id", null);
            Assert.True(eq.Equals(a, b));
            Assert.Equal(eq.GetHashCode(a), eq.GetHashCode(b));
            Assert.False(eq.Equals("x", "x"));   // only generic objects compare
        }

        [Fact]
        public void ExternalizedObjectsLookUpHandlersPerObject()
        {
            var store = new Dictionary<string, object>();
            var ext = new ExternalizedObjectsSimpleLookup<string>();
            // This default getter applies to any object without its own handler and builds
            // object.property, so a and Name give a.Name.
            ext.SetGetPropertyValueFunctor(o => (x, p, a) => x + "." + p, false);
            // special gets its own getter and setter backed by store, which override the default
            // for that object only.
            ext.SetGetPropertyValueFunctor("special", (x, p, a) => store.TryGetValue(p, out var v) ? v : null);
            ext.SetSetPropertyValueFunctor("special", (x, p, v, a) => { store[p] = v; return true; });
            Assert.Equal("a.Name", ext.GetPropertyValue("a", "Name"));
            Assert.True(ext.SetPropertyValue("special", "Name", 5));
            Assert.Equal(5, ext.GetPropertyValue("special", "Name"));
            // a has no setter, so setting fails, yet its settability is reported as unknown rather
            // than false.
            Assert.False(ext.SetPropertyValue("a", "Name", 5));
            Assert.True(ext.GetPropertyIsSettable("a", "Name").IsUnknown);
            // With no children handler the result is empty, while the decorator below throws
            // NotSupportedException for the same call.
            Assert.Empty(ext.GetChildren("a", "kids"));
            Assert.Same(EqualityComparer<string>.Default, ext.GetEqualityComparer("any"));

            // The decorator forwards property reads to ext, so b.X comes from the default getter.
            var dec = new ExternalizedObjectsDecorator<object, string>(ext);
            Assert.Equal("b.X", dec.GetPropertyValue("b", "X"));
            Assert.Throws<System.NotSupportedException>(() => dec.GetChildren("b", "kids"));
            int changes = 0;
            ext.Changed += (s, e) => changes++;
            // RaiseEvent(null) reaches the single handler attached above exactly once.
            ext.RaiseEvent(null);
            Assert.Equal(1, changes);
        }
    }
}
