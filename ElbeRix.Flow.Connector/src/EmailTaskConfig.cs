using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Text;

namespace ElbeRix.Flow.Connector
{
    /// <summary>
    /// The settings of one send-mail step, read from the step's command element. Every text is a template string;
    /// Execute overwrites them with their evaluated values.
    /// </summary>
    [XmlRoot("EmailTaskConfig")]
    public class EmailTaskConfig
    {
        [XmlElement("from")]
        public string From { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_TO_TAG)]
        public string To { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_CC_TAG)]
        public string Cc { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_BCC_TAG)]
        public string Bcc { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_SUBJECT_TAG)]
        public string Subject { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_BODY_TAG)]
        public string Body { get; set; } = string.Empty;

        [XmlElement(EmailHelper.CONFIG_IS_HTML_TAG)]
        public bool IsHtml { get; set; }

        /// <summary>Template whose value is a file record or a table of file records.</summary>
        [XmlElement(EmailHelper.CONFIG_ATTACHMENTS_TAG)]
        public string AttachmentScript { get; set; } = string.Empty;

        /// <summary>The attachments of one run, filled by Execute.</summary>
        internal List<EmailAttachmentProvider> AttachmentsData { get; set; }

        [XmlIgnore]
        public bool IsEmpty => new[] { From, To, Cc, Bcc, Subject, Body, AttachmentScript }.All(string.IsNullOrEmpty);

        /// <summary>The text templates (all but the attachments).</summary>
        public IEnumerable<TemplateString> GetNonBinaryTemplateStrings()
        {
            return new[] { From, To, Cc, Bcc, Subject, Body }.Select(TemplateString.Parse);
        }
    }
}
