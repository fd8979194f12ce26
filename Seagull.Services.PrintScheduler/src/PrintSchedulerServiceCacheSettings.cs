using System;
using System.Xml.Serialization;
using Seagull.Framework.Serialization;
using Seagull.Services.PrintScheduler.Contracts;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Contains settings used to control the cache used and maintained by the Print Scheduler service.
    /// </summary>
    /// <remarks>
    /// This can be used when you need to set the cache values and want to avoid maintaining the service settings document.  Not all 
    /// settings are represented in this class, but the ones that most impact cache behavior out of the box are represented here.
    /// </remarks>
    [Serializable]
    [XmlRoot("Cache")]
    public class PrintSchedulerServiceCacheSettings
    {
        #region Members

        #endregion

        #region Constructors


        /// <summary>
        /// The XmlSerializer uses this parameterless constructor, then sets the attributes on a new
        /// contract.
        /// </summary>
        internal PrintSchedulerServiceCacheSettings()
        {
            // The presence of this constructor will force the XmlSerializer to use this class rather than ServiceSettingsContract now that
            // ServiceSettingsContract implements a specific interface.
            Contract = new ServiceSettingsContract();
        }

        /// <summary>
        /// Wraps the given contract directly, so setting a property here changes that same contract
        /// object.
        /// </summary>
        internal PrintSchedulerServiceCacheSettings(ServiceSettingsContract serviceSettingsContract)
        {
            Contract = serviceSettingsContract;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the contract class that contains the actual service settings.
        /// </summary>
        [XmlIgnore]        
        internal ServiceSettingsContract Contract { get; set; }

        /// <summary>
        /// Gets or sets the maximum number of open document in the cache at one time.
        /// </summary>
        [XmlAttribute]
        public int OpenDocumentLimit
        {
            // An unset value is returned as 0, so 0 cannot be told apart from a value that was
            // never set.
            get { return Contract.Cache_OpenDocumentLimit ?? 0; }
            set {Contract.Cache_OpenDocumentLimit = value; }
        }

        /// <summary>
        /// Gets or sets the maximum number of seconds an open document can remain idle in the cache before being removed.
        /// </summary>
        [XmlAttribute]
        public int OpenDocumentIdleTime
        {
            // Unset reads as 0 seconds.
            get { return Contract.Cache_OpenDocumentIdleTime ?? 0; }
            set { Contract.Cache_OpenDocumentIdleTime = value; }
        }

        /// <summary>
        /// Gets or sets the number of seconds between checks for opened documents aged beyond the allowed open document time.
        /// </summary>
        [XmlAttribute]
        public int OpenDocumentRefreshTime
        {
            // Unset reads as 0 seconds.
            get { return Contract.Cache_OpenDocumentRefreshTime ?? 0; }
            set { Contract.Cache_OpenDocumentRefreshTime = value; }
        }

        /// <summary>
        /// Gets an xml representation of this object.
        /// </summary>
        /// <returns></returns>
        public string ToXml()
        {
            // Only the three XmlAttribute properties are written; the contract itself is skipped
            // because of XmlIgnore.
            return Serializer.ToString(this);
        }

        /// <summary>
        /// Returns a newly constructed <see cref="PrintSchedulerServiceCacheSettings"/> from its serialized form.
        /// </summary>
        /// <param name="xml">An xml string that represents a <see cref="PrintSchedulerServiceCacheSettings"/> object</param>
        /// <returns>A newly constructed <see cref="PrintSchedulerServiceCacheSettings"/> instance</returns>
        public static PrintSchedulerServiceCacheSettings FromXML(string xml)
        {
            // Null or empty input throws ArgumentException before deserialization is tried.
            if (String.IsNullOrEmpty(xml))
            {
                throw new ArgumentException("The xml string must not be empty or null.");
            }
            
            return Serializer.FromString<PrintSchedulerServiceCacheSettings>(xml);
        }

        #endregion
    }
}
