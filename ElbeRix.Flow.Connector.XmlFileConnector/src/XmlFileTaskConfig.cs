using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.XmlFileConnector
{
    // This class is used for passing configuration around to different methods within this connector module.
    // It is not used when persisting or serializing anything.
    // It is therefore OK to have the options typed in whatever way.
    internal class XmlFileTaskConfig
    {
        public XmlFileTaskConfig()
        {
            // Initialised here so that Parse can append to it directly.
            Elements = new List<Tuple<string, string>>();
        }

        public string RootName { get; set; }
        public string FileNameTemplate { get; set; }
        public List<Tuple<string, string>> Elements { get; set; } // name, value template

        /// <summary>
        /// The fileNameTemplate, rootName and elements children must exist in the connector
        /// namespace; a missing one makes .Value throw.
        /// </summary>
        public static XmlFileTaskConfig Parse(XElement xElement)
        {
            var ns = XmlFileConnector.Namespace;
            var ret = new XmlFileTaskConfig
            {
                FileNameTemplate = xElement.Element(ns+"fileNameTemplate").Value,
                RootName = xElement.Element(ns+"rootName").Value
            };
            // Every child of elements needs a "name" attribute, or this throws. Its text is the
            // value template, and document order is kept.
            ret.Elements.AddRange(xElement.Element(ns+"elements").Elements().Select(e=>new Tuple<string, string>(e.Attribute("name").Value, e.Value)));

            return ret;
        }
    }
}
