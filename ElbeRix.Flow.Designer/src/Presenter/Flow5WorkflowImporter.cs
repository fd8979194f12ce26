using System;
using System.Xml;
using ElbeRix.Flow.Client;

namespace ElbeRix.Flow.Designer.Presenter
{
    /// <summary>
    /// Recognises workflow files of the older Flow 5 Studio (XML that is not an export of this Studio).
    /// This Studio has no converter for that format, so such a file is refused with a message
    /// instead of failing to deserialize.
    /// </summary>
    public static class Flow5WorkflowImporter
    {
        public static bool IsFlow5Workflow(string fileContents)
        {
            try
            {
                var document = new XmlDocument();
                document.LoadXml(fileContents);
                return document.DocumentElement != null && document.DocumentElement.Name != nameof(ExportInformation);
            }
            catch (XmlException)
            {
                return false;
            }
        }

        public static ExportInformation ImportFlow5Workflow(string languageCode, string fileContents, string name)
            => throw new FlowClientUserMessageException("'" + name + "' is a workflow of Flow 5, which this Studio cannot import. Open it in a Flow 5 Studio and export it again from a newer Studio.");
    }
}
