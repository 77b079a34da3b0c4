/*
 * Tests the property system, where an IProperty maps a key to a value through getter, setter and
 * settable functions and raises Changed when values may differ. Storage builds seeded key-value
 * stores, and Listen collects Changed event args under a lock because the async cache delivers its
 * event from a scheduler thread. The tests stack derived properties on top of stores:
 * concatenation, formatting, tuples, dispatch, conversion, lazy and, caches, inheritance over a
 * forest, a category manager and a .NET property wrapper. They check computed values, setting
 * rules and that a source change reaches the derived properties.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.Containers;
using torneTec.Common.Foundation.BasicDataStructures.Forest;
using torneTec.Common.Foundation.BasicDataStructures.Property;
using torneTec.Common.Foundation.BasicDataStructures.Scheduler;
using torneTec.Common.Foundation.BasicDataStructures.Task;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // property system
    public class PropertiesTests
    {
        /// <summary>
        /// Seeds a new store through its setter, one Pair per entry; with no entries the store is
        /// empty.
        /// </summary>
        static SimpleProperty2<string, int> Storage(params (string k, int v)[] values)
        {
            var p = SimpleProperty2<string, int>.CreateSimpleStorage();
            foreach (var (k, v) in values)
                p.SetterFunction.Apply(new Pair<string, int>(k, v));
            return p;
        }

        static List<object> Listen<T, R>(IProperty<T, R> p)
        {
            var seen = new List<object>();
            // The lock guards the list since a handler may run on a thread other than the test's.
            p.Changed += (s, e) => { lock (seen) seen.Add(e); };
            return seen;
        }

        [Fact]
        public void ComposedPropertiesComputeValuesAndPassOnChanges()
        {
            var age = Storage(("bob", 40), ("ann", 30));
            var height = Storage(("bob", 180));
            // text runs each age value through the outer function, so bob's 40 becomes age 40.
            var text = new ConcatProperties<string, int, string>();
            text.SetInnerProperty(age);
            text.SetOuterFunction(i => "age " + i);
            // {0} is filled from the identity property (the key itself) and {1} from age converted
            // to object, so ann gives ann is 30.
            var format = new FormatProperty<string, object, string>("{0} is {1}");
            format.AddProperty(PropertyCreator.GenericProperty<string, object>(s => s));
            format.AddProperty(PropertyCreator.ConvertProperty(age));
            // The tuple reads age and height for one key, and setting it writes each component
            // back, which is why tom's 90 appears in height.
            var tuple = new NTupleProperty<string, int, NTuple<int>>(new IProperty<string, int>[] { age, height });
            // Only key h goes to height; every other key goes to age.
            var dispatch = new DispatchProperty<string, int>(s => s == "h" ? (IProperty<string, int>)height : age);

            Assert.Equal("age 40", text.GetterFunction.Apply("bob"));
            Assert.Equal("ann is 30", format.GetterFunction.Apply("ann"));
            Assert.Equal(NTuple<int>.Create(40, 180), tuple.GetterFunction.Apply("bob"));
            Assert.True(tuple.SetterFunction.Apply(new Pair<string, NTuple<int>>("tom", NTuple<int>.Create(5, 90))));
            Assert.Equal(90, height.GetterFunction.Apply("tom"));
            Assert.Equal(30, dispatch.GetterFunction.Apply("ann"));   // registers with age until age changes

            var events = new[] { Listen(text), Listen(format), Listen(tuple), Listen(dispatch) };
            // One change to age must produce exactly one event on each of the four derived
            // properties, dispatch included because ann was read through it.
            age.SetterFunction.Apply(new Pair<string, int>("bob", 41));
            Assert.All(events, e => Assert.Single(e));
            Assert.Equal("age 41", text.GetterFunction.Apply("bob"));
            // The event's Changed function tells which keys are affected, and bob is among them.
            Assert.True(((PropertyChangedEventArgs<string, string>)events[0][0]).Changed.Apply("bob"));
        }

        [Fact]
        public void SettingRulesOfComposedProperties()
        {
            var age = Storage(("bob", 40));
            // ConvertProperty lets an object value go back into the int store, so 7 lands in age.
            var text = PropertyCreator.ConvertProperty(age);
            Assert.True(text.SetterFunction.Apply(new Pair<string, object>("bob", 7)));
            Assert.Equal(7, age.GetterFunction.Apply("bob"));
            // The second component is a getter-only generic property, so the tuple is not settable
            // for bob. A full-length set fails, and so does one of the wrong length, leaving age
            // at 7.
            var tuple = new NTupleProperty<string, int, NTuple<int>>(new IProperty<string, int>[] { age, PropertyCreator.GenericProperty<string, int>(s => 1) });
            Assert.True(tuple.SettableFunction.Apply("bob").IsFalse);
            Assert.False(tuple.SetterFunction.Apply(new Pair<string, NTuple<int>>("bob", NTuple<int>.Create(1, 2))));
            Assert.False(tuple.SetterFunction.Apply(new Pair<string, NTuple<int>>("bob", NTuple<int>.Create(1))));
            Assert.Equal(7, age.GetterFunction.Apply("bob"));
            int nth = 0;
            // The parts are evaluated in order, and nth counts calls to the second part, which
            // runs only when the first gives true.
            var and = PropertyCreator.CombineLazyAnd(new[] { PropertyCreator.GenericProperty<int, bool>(i => i > 0),
                PropertyCreator.GenericProperty<int, bool>(i => { nth++; return i > 5; }) }, false);
            Assert.False(and.GetterFunction.Apply(-1));
            Assert.Equal(0, nth);   // stops at the first false
            // 6 passes both parts, so the result is true.
            Assert.True(and.GetterFunction.Apply(6));
        }

        [Fact]
        public void CachesComputeOnceUntilTheirSourceChanges()
        {
            int calls = 0;
            // The getter counts its calls and returns the string length, and cache sits in front
            // of it.
            var source = new SimpleProperty<string, int>();
            source.SetGetterFunction(s => { calls++; return s.Length; });
            var cache = new CacheProperty<string, int>(source);
            var cacheEvents = Listen(cache);
            // Two reads of abc give 3 + 3 - 3 = 3, yet source is called only once.
            Assert.Equal(3, cache.GetterFunction.Apply("abc") + cache.GetterFunction.Apply("abc") - 3);
            Assert.Equal(1, calls);
            // Raising Changed on the source yields one cache event and drops the cached value, so
            // the next read calls source again.
            source.RaiseEvent(null);
            Assert.Single(cacheEvents);
            cache.GetterFunction.Apply("abc");
            Assert.Equal(2, calls);

            FunctorBasedTask.Initialize();
            var gate = new ManualResetEvent(false);
            // slow blocks on the gate, so the real value cannot be ready when the first read
            // returns.
            var slow = PropertyCreator.GenericProperty<string, int>(s => { gate.WaitOne(); return s.Length; });
            var async = new AsyncCacheProperty<string, int>(slow, s => -1, null);
            var scheduler = new SimpleScheduler(false, 1);
            // The computation is handed to a one-thread scheduler, with 0 passed as given.
            async.SetScheduleFunctor(scheduler, 0);
            var asyncEvents = Listen(async);
            Assert.Equal(-1, async.GetterFunction.Apply("abcd"));   // preliminary value first
            // Releasing the gate lets the task compute 4, and the test waits up to ten seconds for
            // the resulting event before reading the cached 4.
            gate.Set();
            SpinWait.SpinUntil(() => asyncEvents.Count > 0, 10000);
            Assert.True(((PropertyChangedEventArgs<string, int>)asyncEvents.Single()).Changed.Apply("abcd"));
            Assert.Equal(4, async.GetterFunction.Apply("abcd"));
            Assert.True(SpinWait.SpinUntil(() => scheduler.FinishedTasks == 1, 5000));   // computed as a scheduler task
        }

        [Fact]
        public void InheritAndManagedPropertiesFollowTheForest()
        {
            var kids = new Dictionary<string, string[]> { { "root", new[] { "a", "b" } } };
            // One root with children a and b; any other node has no children.
            var forest = new FunctorBasedForest<string>(() => new[] { "root" }) { ChildNodesFunctor = n => kids.TryGetValue(n, out var c) ? c : new string[0] };
            var own = Storage(("b", 2));
            // A value of 0 counts as invalid and a valid m maps to v followed by m. root has no
            // valid own value, so children are tried in order: a is 0, b is 2, giving v2. A leaf
            // with nothing valid gets none.
            var inherit = new InheritProperty<string, int, string>(own, (t, m) => m != 0, forest, (t, m) => "v" + m, (t, m) => "none", null);
            Assert.Equal("v2", inherit.GetterFunction.Apply("root"));   // from the first valid child
            Assert.Equal("none", inherit.GetterFunction.Apply("a"));
            var events = Listen(inherit);
            // Setting a to 1 raises one event and makes a the first valid child, so root now gives
            // v1.
            own.SetterFunction.Apply(new Pair<string, int>("a", 1));
            Assert.Single(events);
            Assert.Equal("v1", inherit.GetterFunction.Apply("root"));

            // Strings longer than two characters are of type long, the rest short; longword is
            // long.
            var pm = new PropertyManager<string>(s => s.Length > 2 ? "long" : "short", null);
            IProperty<string, object> p1 = PropertyCreator.GenericProperty<string, object>(s => 1), p2 = PropertyCreator.GenericProperty<string, object>(s => 2), p3 = PropertyCreator.GenericProperty<string, object>(s => 3);
            pm.AddCategory("General");
            pm.AddCategory("Other");
            pm.SetPropertyCategory(p1, "General");
            pm.SetPropertyCategory(p3, "Other");
            pm.SetTopProperty(p2);
            pm.SetTypeProperty(p1, "long", "Detail");
            pm.SetTypeProperty(p3, "short", "Detail");
            pm.SetTypeProperty(p2, "base", "Detail");
            // long inherits from base, so the Detail view for a long string also includes p2,
            // which is registered for base.
            pm.AddSuperType("long", "base");
            // p2 is a top property and p1, typed long, is grouped under category General; p3 is
            // registered only for short and does not appear.
            var top = pm.Apply("Detail", "longword").TopNodes.ToList();
            Assert.Equal(2, top.Count);   // p2 (from the super type) and the category General
            Assert.Same(p2, top[0]);
            Assert.Equal("General", top[1].AdditionalInformation("Caption"));
            // The General node's only child is p1.
            Assert.Equal(new object[] { p1 }, pm.Apply("Detail", "longword").Children(top[1]).ToArray());
            Assert.True(pm.IsRegisteredView("Detail"));
        }

        /// <summary>
        /// Raises PropertyChanged on every set, which is what lets the wrapping property report
        /// changes.
        /// </summary>
        class Person : INotifyPropertyChanged
        {
            string name;
            public string Name { get => name; set { name = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Name")); } }
            public event PropertyChangedEventHandler PropertyChanged;
        }

        [Fact]
        public void DotNetPropertyReadsWritesAndHearsTheObject()
        {
            // Wraps the Name reflection property; the second argument returns null for any object.
            var p = PropertyCreator.DotNetProperty1<Person, string>(typeof(Person).GetProperty("Name"), t => null);
            var bob = new Person { Name = "bob" };
            var events = Listen(p);
            Assert.Equal("bob", p.GetterFunction.Apply(bob));
            Assert.True(p.SetterFunction.Apply(new Pair<Person, string>(bob, "rob")));
            Assert.Equal("rob", bob.Name);
            // Only the change to rob is counted, because the initial bob was set before Listen
            // attached.
            Assert.Single(events);
            // A null property info is refused with an exception.
            Assert.Throws<System.Exception>(() => PropertyCreator.DotNetProperty1<Person, string>(null, null));
        }
    }
}
