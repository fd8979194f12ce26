/*
 * Persists CrmMetaInfo as XML in CrmMetaInfo.xml under the application base directory, so metadata
 * read from the service can be reused on the next start. Loading returns null when no file exists,
 * and both loading and saving wrap any failure in an exception that names the file path.
 */
using System;
using System.IO;
using System.Xml.Linq;
using ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects;
using ElbeRix.Framework.DotNet;

namespace ElbeRix.Flow.Connector.UI.Dynamics.CRM.CrmMetaObjects {


    public class CrmMetaReaderFile {
        private const string META_DATA_FILE_NAME = "CrmMetaInfo.xml";

        #region Publik Methods
        public static CrmMetaInfo LoadCrmMetaInfo() {
            // File not exist
            if (!File.Exists(MetadataFilePath)) {
                return null;
            }

            // Reade from file
            try {
                using (var sr = new StreamReader(MetadataFilePath)) {
                    // Parsing into an XElement first rejects malformed XML before the
                    // re-serialized text is deserialized.
                    string crmMetaInfoXmlString = XElement.Parse(sr.ReadToEnd()).ToString();
                    return XmlSerializerFactory<CrmMetaInfo>.Deserialize(new StringReader(crmMetaInfoXmlString));
                }
            } catch (Exception ex) {
                throw new Exception("Unable to read metadata from file '" + MetadataFilePath + "'.", ex);
            }
        }

        public static void SaveCrmMetaInfo(CrmMetaInfo crmMetaInfo) {
            try {
                // An existing file is removed first, so the written file holds only the new
                // serialization.
                if (File.Exists(MetadataFilePath)) {
                    File.Delete(MetadataFilePath);
                }

                using (var stringWriter = new StreamWriter(MetadataFilePath)) {
                    XmlSerializerFactory<CrmMetaInfo>.Serialize(stringWriter, crmMetaInfo);
                }
            } catch (Exception ex) {
                throw new Exception("Unable to save metadata to file '" + MetadataFilePath + "'.", ex);
            }
        }
        #endregion

        #region Properties
        #region Static
        /// <summary>
        /// Computed on each access from the current application domain's base directory.
        /// </summary>
        private static string MetadataFilePath => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, META_DATA_FILE_NAME);
        #endregion
        #endregion
    }
}
