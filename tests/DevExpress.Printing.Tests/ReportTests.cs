/*
 * Checks report parameters and design-time naming: look-up values from a static list or a data
 * source, and a parameter collection's duplicate and name handling. It also checks the internal
 * property aggregator, which folds related descriptors into one, and the name creation service for
 * report components. City serves both as look-up data and as a plain type to name. Descriptor is a
 * read-only PropertyDescriptor whose value is its own name, so reading a merged result shows a
 * descriptor name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using DevExpress.XtraReports.Parameters;
using DevExpress.XtraReports.Serialization;
using Xunit;

namespace DevExpress.Printing.Tests
{
    // F parameter look-up values, G property aggregation and naming
    public class ReportTests
    {
        public class City
        {
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void LookUpValuesComeFromStaticListOrDataSource()
        {
            Parameter parameter = new Parameter { Name = "p", Type = typeof(int) };
            StaticListLookUpSettings settings = new StaticListLookUpSettings();
            settings.LookUpValues.Add(new LookUpValue(1, "one"));
            parameter.LookUpSettings = settings;
            // A static list is returned as the same instance, not a copy.
            Assert.Same(settings.LookUpValues, LookUpHelper.GetLookUpValues(settings));
            parameter.Type = typeof(string);
            // Changing the parameter's Type clears the static list assigned to it.
            Assert.Empty(settings.LookUpValues);

            DynamicListLookUpSettings dynamic = new DynamicListLookUpSettings
            {
                DataSource = new List<City> { new City { Id = 7, Name = "Rome" }, new City { Id = 8, Name = "Oslo" } },
                ValueMember = "Id",
                DisplayMember = "Name"
            };
            // Each data source item gives one value, in list order: ValueMember supplies the value
            // and DisplayMember the text.
            Assert.Equal(new[] { new LookUpValue(7, "Rome"), new LookUpValue(8, "Oslo") }, LookUpHelper.GetLookUpValues(dynamic));
            // No settings yield null, not an empty list.
            Assert.Null(LookUpHelper.GetLookUpValues(null));
        }

        [Fact]
        public void ParameterCollectionSkipsDuplicatesAndFindsByName()
        {
            ParameterCollection parameters = new ParameterCollection();
            Parameter p = new Parameter { Name = "p" };
            // p is given twice; the second add of the same instance is skipped.
            parameters.AddRange(new[] { p, p, new Parameter { Name = "q" } });
            Assert.Equal(2, parameters.Count);
            // Adding sets each parameter's Owner to the collection.
            Assert.Same(parameters, p.Owner);
            Assert.Same(p, parameters["p"]);
            // Lookup by name is case-sensitive, so "P" finds nothing.
            Assert.Null(parameters["P"]);
        }

        class Descriptor : PropertyDescriptor
        {
            readonly string displayName;
            readonly Type type;
            public Descriptor(string name, string displayName, Type type) : base(name, null) { this.displayName = displayName; this.type = type; }
            public override string DisplayName { get { return displayName; } }
            public override Type PropertyType { get { return type; } }
            public override Type ComponentType { get { return typeof(object); } }
            public override bool IsReadOnly { get { return true; } }
            public override bool CanResetValue(object component) { return false; }
            /// <summary>
            /// Returns its own name, so the value read from a merged result reveals a name.
            /// </summary>
            public override object GetValue(object component) { return Name; }
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) { }
            public override bool ShouldSerializeValue(object component) { return false; }
        }

        [Fact]
        public void AggregatorJoinsValueTextAndKeyDescriptors()
        {
            // PropertyAggregator is internal
            Type aggregator = typeof(ParameterCollection).Assembly.GetType("DevExpress.XtraReports.Native.Data.PropertyAggregator");
            // Aggregate is static and takes an ICollection, so the array is passed in directly.
            Func<PropertyDescriptor[], PropertyDescriptor[]> aggregate = properties =>
                (PropertyDescriptor[])aggregator.GetMethod("Aggregate", new[] { typeof(System.Collections.ICollection) }).Invoke(null, new object[] { properties });
            PropertyDescriptor[] result = aggregate(new PropertyDescriptor[] {
                new Descriptor("City", "City", typeof(int)), new Descriptor("City!", "City", typeof(string)),
                new Descriptor("City!Key", "City", typeof(int)), new Descriptor("Zip", "Zip", typeof(int)),
                new Descriptor("Hidden", "", typeof(int)) });
            // The "City", "City!" and "City!Key" descriptors fold into one named "City", and
            // "Hidden", with an empty display name, is left out.
            Assert.Equal(new[] { "City", "Zip" }, result.Select(p => p.Name));
            // The merged descriptor takes its type from "City!", which is string.
            Assert.Equal(typeof(string), result[0].PropertyType);
            Assert.Equal("City", result[0].GetValue(null));
        }

        public class XRLabel : Component { }

        [Fact]
        public void ReportNamesDropTheXrPrefix()
        {
            Container container = new Container();
            container.Add(new XRLabel(), "label1");
            INameCreationService names = new XRNameCreationService(null);
            // The "XR" prefix is dropped and the rest starts in lower case; label1 is taken, so
            // the next number is 2.
            Assert.Equal("label2", names.CreateName(container, typeof(XRLabel)));
            // A type without the prefix is only lower-cased at the start and numbered from 1.
            Assert.Equal("city1", names.CreateName(container, typeof(City)));
        }
    }
}
