using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Info
{
    /// <summary>
    /// A connector species as registered in Connectors.xml (or CustomConnectors.xml): the
    /// assembly and type the server loads for it.
    /// </summary>
    public class XmlConnectorInfo
    {
        public string Species { get; set; }

        public string DisplayName { get; set; }

        public string AssemblyName { get; set; }

        public string TypeName { get; set; }

        /// <summary>The type (and its assembly) of the Studio editor of the species (an IFlowConnectorUI), if any.</summary>
        public string UiTypeName { get; set; }

        public string UiAssemblyName { get; set; }

        /// <summary>True for a connector that runs in a connector service rather than in the server.</summary>
        public bool IsService { get; set; }

        /// <summary>True for a species registered in CustomConnectors.xml.</summary>
        public bool IsCustom { get; set; }
    }

    /// <summary>Supplies the connector registration documents.</summary>
    public interface IConnectorDocumentProvider
    {
        XDocument GetConnectorsDocument();

        XDocument GetCustomConnectorsDocument();
    }

    public interface IXmlConnectorInfoProvider
    {
        XmlConnectorInfo GetXmlConnectorInfoOrNull(string species);

        IEnumerable<XmlConnectorInfo> GetAllXmlConnectorsInfo();
    }

    /// <summary>
    /// Reads the registered species from the connector documents. Each document holds
    /// <c>&lt;connector species="..." displayName="..." assembly="..." type="..." uiAssembly="..." uiType="..."/&gt;</c> elements
    /// (at any depth); a missing custom document means no custom connectors.
    /// </summary>
    public class XmlConnectorInfoProvider : IXmlConnectorInfoProvider
    {
        private readonly IConnectorDocumentProvider documentProvider;
        private List<XmlConnectorInfo> connectors;

        public XmlConnectorInfoProvider(IConnectorDocumentProvider documentProvider)
        {
            this.documentProvider = documentProvider;
        }

        public XmlConnectorInfo GetXmlConnectorInfoOrNull(string species)
        {
            return GetAllXmlConnectorsInfo().FirstOrDefault(c => string.Equals(c.Species, species, StringComparison.OrdinalIgnoreCase));
        }

        public IEnumerable<XmlConnectorInfo> GetAllXmlConnectorsInfo()
        {
            if (connectors == null)
            {
                var all = Read(documentProvider.GetConnectorsDocument(), false).ToList();
                XDocument custom = null;
                try
                {
                    custom = documentProvider.GetCustomConnectorsDocument();
                }
                catch (System.IO.IOException)
                {
                }

                all.AddRange(Read(custom, true).Where(c => all.All(x => x.Species != c.Species)));
                connectors = all;
            }

            return connectors;
        }

        private static IEnumerable<XmlConnectorInfo> Read(XDocument document, bool isCustom)
        {
            if (document?.Root == null)
            {
                return Enumerable.Empty<XmlConnectorInfo>();
            }

            return document.Root.DescendantsAndSelf()
                           .Where(e => e.Name.LocalName == "connector" && e.Attribute("species") != null)
                           .Select(e => new XmlConnectorInfo
                           {
                               Species = (string)e.Attribute("species"),
                               DisplayName = (string)e.Attribute("displayName") ?? (string)e.Attribute("species"),
                               AssemblyName = (string)e.Attribute("assembly"),
                               TypeName = (string)e.Attribute("type"),
                               UiAssemblyName = (string)e.Attribute("uiAssembly"),
                               UiTypeName = (string)e.Attribute("uiType"),
                               IsCustom = isCustom
                           })
                           .ToList();
        }
    }
}
