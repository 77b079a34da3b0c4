/*
 * Tests runtime type descriptors: standard types converting between text and values, plus range,
 * set, translation and vector types. It also tests behaviour on bad text and a type factory
 * creating objects by type name. The static constructor registers arithmetic and the standard
 * types once for the class, before any test looks types up by CLR type or by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using torneTec.Common.Foundation.BasicDataStructureInterfaces;
using torneTec.Common.Foundation.BasicDataStructures.ITypeImpl;
using torneTec.Common.Foundation.BasicDataStructures.Misc;
using torneTec.Common.Foundation.FundamentalTypes;
using Xunit;

namespace Foundation.Tests
{
    // runtime types and type factories
    public class TypesTests
    {
        static TypesTests()
        {
            Initialization.InitializeBasicArithmetic();
            SimpleType.RegisterStandardTypes();
        }

        [Fact]
        public void StandardTypesConvertBetweenStringsAndValues()
        {
            IType intT = ITypeServicePoint.intType;
            Assert.Same(intT, ITypeServicePoint.TypeForType(typeof(int)));
            Assert.Equal(42, intT.StringToValue("42"));
            Assert.Equal("42", intT.ValueToString(42));
            object v = "7";
            // The conversion happens in place: the string 7 becomes the int 7 in v.
            Assert.True(intT.FromArbitraryValue(ref v));
            Assert.Equal(7, v);
            // A long is not accepted as an int value.
            Assert.False(intT.IsValue(7L));
            Assert.Equal(Bool3.Unknown, ITypeServicePoint.TypeForName("Bool3").StringToValue("unknown"));

            // The lower bound 1 is excluded and the upper bound 5 included, shown as ]1, 5] with
            // values 2 to 5.
            IType range = SimpleRangeType.CreateRange(1, false, 5, true);
            Assert.Equal("]1, 5]", range.ToString());
            Assert.Equal(new object[] { 2, 3, 4, 5 }, range.Values.ToArray());
            Assert.Equal(4, range.NumberOfValues);
            // Counting 0 through int.MaxValue inclusive would give int.MaxValue + 1, and the test
            // expects int.MaxValue.
            Assert.Equal(int.MaxValue, SimpleRangeType.CreateRange(0, true, int.MaxValue, true).NumberOfValues);
            // 1 lies outside ]1, 5], so converting it gives null.
            Assert.Null(range.StringToValue("1"));

            var set = SimpleSetType.Create1(intT);
            // Duplicates collapse, so 3, 1, 3 holds 1 and 3; adding 5 and removing 3 leaves 1 and
            // 5.
            object s = set.StringToValue("3, 1, 3");
            Assert.True(set.SetTypeElementIsInSet(s, 1));
            s = set.SetTypeRemoveElements(set.SetTypeAddElements(s, new object[] { 5 }), new object[] { 3 });
            Assert.Equal(new object[] { 1, 5 }, set.SetTypeElements(s).OrderBy(o => o).ToArray());
            Assert.True(set.SetTypeElementIsInSet("2, 4", 4));   // text is converted to a set
            Assert.False(set.SetTypeElementIsInSet("", 4));   // the empty set's text
            // A null value turns into the text Not a value.
            Assert.Equal("Not a value", set.ValueToString(null));

            // Each value maps to its texts. The first text is used for output and every listed
            // text is accepted as input, so y reads as true and maybe fails.
            var yesNo = SimpleTranslationType.Create(ITypeServicePoint.boolType,
                new Dictionary<object, string[]> { { true, new[] { "yes", "y" } }, { false, new[] { "no" } } });
            Assert.Equal("yes", yesNo.ValueToString(true));
            object answer = "y";
            Assert.True(yesNo.FromArbitraryValue(ref answer));
            Assert.Equal(true, answer);
            Assert.False(yesNo.TryStringToValue("maybe", out _));

            var vec = new SimpleVectorType();
            // The vector is a List<object> built from the given elements and read back by index.
            vec.SetCreateVectorFunctor((out object r, IEnumerable<object> e) => { r = e.ToList(); return true; });
            vec.SetGetElemValueFunctor((o, i) => ((List<object>)o)[i]);
            Assert.True(vec.VectorTypeCreateValue(out object pair, new object[] { "a", "b" }));
            Assert.Equal("b", vec.VectorTypeGetElementValue(pair, 1));
        }

        [Fact]
        public void BadTextIsRefusedOrThrows()
        {
            Assert.False(ITypeServicePoint.intType.TryStringToValue("x", out _));
            // Bad text makes int throw ExceptionBase, while bool throws FormatException.
            Assert.Throws<ExceptionBase>(() => ITypeServicePoint.intType.StringToValue("x"));
            Assert.Throws<FormatException>(() => ITypeServicePoint.boolType.StringToValue("x"));
        }

        [Fact]
        public void FactoryCreatesByTypeNameAndRemembersFailures()
        {
            ITypeFactory f = TypeFactories.Factory;
            // The trailing space in the name is tolerated, and ab is passed to the constructor.
            Assert.Equal("ab", f.CreateObjectQualified<StringBuilder>("System.Text.StringBuilder ", false, "ab").ToString());
            // Loads the type from the named assembly and passes the string argument to its
            // constructor.
            Assert.NotNull(f.CreateObjectFromAssembly<object>("System.Uri", "System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089", true, "http://x/"));
            // With false an unknown type gives null; with true the TypeLoadException surfaces.
            Assert.Null(f.CreateObjectQualified<object>("No.Such.Type", false));
            Assert.Throws<TypeLoadException>(() => f.CreateObjectQualified<object>("No.Such.Type", true));
            // A created object that is not the requested IType gives null, or InvalidCastException
            // when asked to throw.
            Assert.Null(f.CreateObjectQualified<IType>("System.Text.StringBuilder", false));
            Assert.Throws<InvalidCastException>(() => f.CreateObjectQualified<IType>("System.Text.StringBuilder", true));
        }
    }
}
