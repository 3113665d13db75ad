/*
 * Checks the built gauge library and its generic theme XAML without starting WPF. The constructor
 * reads file paths from AssemblyMetadata attributes on the test assembly, loads the library into a
 * MetadataLoadContext, and parses the one Style under the XAML root. Each test instance owns that
 * context, and Dispose releases it. The tests check that every TemplatePart has a matching named
 * element of the same type, that ThemeInfo and the compiled theme resource agree, and that the
 * default setters give drawing usable values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml.Linq;
using Xunit;

namespace CircularGaugeControl.Tests
{
    // WPF cannot load here: the built assembly is read with MetadataLoadContext, the XAML as XML
    public class GaugeTemplateTests : IDisposable
    {
        /// <summary>
        /// Used to read x:Name attributes in the template.
        /// </summary>
        private static readonly XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
        private readonly MetadataLoadContext context;
        private readonly Assembly library;
        private readonly XElement style;

        public GaugeTemplateTests()
        {
            string references = Setting("Net48References");
            // The resolver needs the framework reference DLLs and the library itself, and
            // "mscorlib" names the core assembly of those references.
            IEnumerable<string> paths = Directory.GetFiles(references, "*.dll").Append(Setting("Library"));
            context = new MetadataLoadContext(new PathAssemblyResolver(paths), "mscorlib");
            library = context.LoadFromAssemblyPath(Setting("Library"));
            // Single throws unless the root has exactly one direct Style child.
            style = XDocument.Load(Setting("GenericXaml")).Root.Elements().Single(e => e.Name.LocalName == "Style");
        }

        public void Dispose()
        {
            context.Dispose();
        }

        private static string Setting(string key)
        {
            // Throws when the key is missing or listed twice.
            return typeof(GaugeTemplateTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == key).Value;
        }

        [Fact]
        public void TemplateHoldsEveryDeclaredPart()
        {
            Type gauge = library.GetType("CircularGaugeControl.CircularGaugeControl");
            // Attributes are matched by name, because types from the load context are not the
            // test's own System.Type instances.
            List<CustomAttributeData> parts = gauge.GetCustomAttributesData().Where(a => a.AttributeType.Name == "TemplatePartAttribute").ToList();
            Assert.NotEmpty(parts);

            XElement template = style.Descendants().Single(e => e.Name.LocalName == "ControlTemplate");
            foreach (CustomAttributeData part in parts)
            {
                // Single throws if a TemplatePart omits Name or Type.
                string name = (string)part.NamedArguments.Single(a => a.MemberName == "Name").TypedValue.Value;
                Type type = (Type)part.NamedArguments.Single(a => a.MemberName == "Type").TypedValue.Value;
                XElement element = template.Descendants().SingleOrDefault(e => (string)e.Attribute(x + "Name") == name);
                Assert.True(element != null, "missing part " + name);
                // Only the short type name is compared with the element name, so a part of type
                // Ellipse must be an Ellipse element, whatever its XML namespace.
                Assert.Equal(type.Name, element.Name.LocalName);
            }

            // DrawPointer rotates Screw about its centre
            XElement screw = template.Descendants().Single(e => (string)e.Attribute(x + "Name") == "Screw");
            Assert.True(double.Parse((string)screw.Attribute("Width")) > 0);
            Assert.True(double.Parse((string)screw.Attribute("Height")) > 0);
        }

        [Fact]
        public void WpfFindsTheGenericTheme()
        {
            CustomAttributeData themeInfo = library.GetCustomAttributesData().Single(a => a.AttributeType.Name == "ThemeInfoAttribute");
            Type location = themeInfo.ConstructorArguments[1].ArgumentType;
            // Argument 1 is the generic dictionary location, compared as the enum's raw constant,
            // since the enum cannot be used as a live value here.
            Assert.Equal(location.GetField("SourceAssembly").GetRawConstantValue(), themeInfo.ConstructorArguments[1].Value);

            using (Stream stream = library.GetManifestResourceStream("CircularGaugeControl.g.resources"))
            using (ResourceReader reader = new ResourceReader(stream))
            {
                List<string> keys = new List<string>();
                IDictionaryEnumerator entry = reader.GetEnumerator();
                while (entry.MoveNext())
                    keys.Add((string)entry.Key);
                Assert.Contains("themes/generic.baml", keys);
            }
        }

        [Fact]
        public void DefaultStyleSetsWhatDrawingNeeds()
        {
            // Only setters written with a Value attribute are kept, and ToDictionary throws on a
            // repeated Property.
            Dictionary<string, string> setters = style.Elements()
                .Where(e => e.Name.LocalName == "Setter" && e.Attribute("Value") != null)
                .ToDictionary(e => (string)e.Attribute("Property"), e => (string)e.Attribute("Value"));

            // GetValueOrDefault turns a missing font setter into a failed assertion, while the
            // indexers below throw KeyNotFoundException.
            Assert.False(string.IsNullOrWhiteSpace(setters.GetValueOrDefault("ElementFontFamily")));
            Assert.True(double.Parse(setters["ScaleLabelFontSize"]) > 0);
            Assert.True(double.Parse(setters["ValueTextSize"]) > 0);
            // For example, MinValue 0 and MaxValue 100 pass, but equal values fail.
            Assert.True(double.Parse(setters["MaxValue"]) > double.Parse(setters["MinValue"]));
            Assert.True(int.Parse(setters["MajorTicksCount"]) > 0);
        }
    }
}
