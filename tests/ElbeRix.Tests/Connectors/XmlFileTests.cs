/*
 * Runs the XML file connector on a createXMLFile task built by hand, writing into a new temporary
 * folder, and then reads back the file it wrote. The file name template and the element values are
 * templates over the input variables. A string variable becomes the text of its element, and a
 * table variable becomes one row element per table row, with a child element for each column.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.XmlFileConnector;
using ElbeRix.Flow.Engine.Runtime.Data;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    public class XmlFileTests
    {
        [Fact]
        public async Task WritesTheElementsWithTableRowsToTheFile()
        {
            // A random folder name keeps runs apart. The file name template below points into this
            // folder.
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            // The task elements must be in the connector's own namespace to be read as a task.
            XNamespace ns = XmlFileConnector.Namespace;
            // {name}.xml resolves against the name variable, which is why the file is loaded below
            // under the name's value followed by .xml.
            var task = new XElement(ns + "createXMLFile", new XElement(ns + "fileNameTemplate", Path.Combine(dir, "{name}.xml")), new XElement(ns + "rootName", "order"),
                new XElement(ns + "elements", new XElement(ns + "element", new XAttribute("name", "customer"), "{name}"), new XElement(ns + "element", new XAttribute("name", "lines"), "{lines}")));
            var lines = new TableTrinket(new MemoryTableTrinketDataProvider(new[] { "item", "qty" }, new[]
            {
                new Trinket[] { StringTrinket.Create("pen"), NumericTrinket.Create(2) },
                new Trinket[] { StringTrinket.Create("ink"), NumericTrinket.Create(1) },
            }));

            await ConnectorRun.Run(new XmlFileConnector(), task, new Dictionary<string, Trinket> { { "name", StringTrinket.Create("Ada") }, { "lines", lines } });

            var root = XDocument.Load(Path.Combine(dir, "Ada.xml")).Root;
            Assert.Equal("order", root.Name.LocalName);
            Assert.Equal("Ada", root.Element("customer").Value);
            // Each table row becomes a row element with children named after the columns, in table
            // order. The two rows therefore read back as the pairs pen:2 and ink:1.
            Assert.Equal(new[] { "pen:2", "ink:1" }, root.Element("lines").Elements("row").Select(r => r.Element("item").Value + ":" + r.Element("qty").Value));
        }
    }
}
