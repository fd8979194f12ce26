/*
 * Sends e-mail over SMTP as a workflow connector task. EmailConnector turns its configuration
 * dictionary into an EMailConnectorConfiguration, and each task element it parses becomes an
 * EmailConnectorTask that holds this shared configuration plus its own EmailTaskConfig. At run
 * time the task takes the evaluated inputs named in GetParameterTemplates and writes them back
 * into its EmailTaskConfig. It also turns the attachments input into EmailAttachmentProvider
 * objects and hands everything to EmailExecutor. The executor builds a MailMessage, uses the
 * configured sender and credentials where the task gives none, and sends the message
 * synchronously.
 */
using ElbeRix.Flow.Connector.Util;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Text;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Connector
{
    public class EmailConnector : IFlowConnector
    {
        public EMailConnectorConfiguration EMailConnectorParameters { get; private set; }

        /// <summary>
        /// Must run before ParseTask or RequiresAuthentication, since both read
        /// EMailConnectorParameters, which stays null until this call sets it.
        /// </summary>
        public void Initialize(IReadOnlyDictionary<string, string> configuration, IFlowConnectorPrivateStorage storage, string instanceName, System.Guid? connectorId)
        {
            EMailConnectorParameters = ConnectorConfiguration.FromDictionary<EMailConnectorConfiguration>(configuration);
            InstanceName = instanceName;
            ConnectorId = connectorId;
        }

        public bool HasCachableTasks => false;

        public System.Guid? ConnectorId { get; private set; }

        public bool RequiresAuthentication => EMailConnectorParameters.RequiresAuthentication;

        public bool TestCredentials(string user, string password)
        {
            throw new System.InvalidOperationException("You cannot call TestCredentials on the email connector.");
        }

        public IFlowConnectorTask ParseTask(System.Xml.Linq.XElement element)
        {
            
            return new EmailConnectorTask(element, EMailConnectorParameters);
        }

        public IEnumerable<ConnectorConfigurationKey> ConfigurationKeys => ConnectorConfiguration.GetConfigurationKeys<EMailConnectorConfiguration>();

        public string InstanceName { get; private set; }

        /// <summary>
        /// Removes the "password" key from the caller's own dictionary and returns that same
        /// instance, so the caller's copy loses the password too; removing a key that is absent
        /// does nothing.
        /// </summary>
        public Dictionary<string, string> ConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            configuration.Remove("password");
            return configuration;
        }

        public Dictionary<string, string> AuthConfigurationForJsonExport(Dictionary<string, string> configuration)
        {
            if (configuration.ContainsKey("client_secret"))
            {
                configuration.Remove("client_secret");
            }
            return configuration;
        }

        public Dictionary<string, string> GetClientCredentials()
        {
            return new Dictionary<string, string>();
        }
    }

    /// <summary>
    /// Holds the SMTP server settings, bound from the connector dictionary by the key in each
    /// UserConfigurable attribute; the yes/no settings stay strings and are turned into booleans by
    /// the computed properties below.
    /// </summary>
    public class EMailConnectorConfiguration : ConnectorConfiguration
    {
        public const string CONFIG_HOST_TAG = "host";
        public const string CONFIG_PORT_TAG = "port";
        public const string CONFIG_FROM_TAG = "from";
        public const string CONFIG_REQUIRES_AUTHENTICATION_TAG = "requiresAuthentication";
        public const string CONFIG_SECURE_TRANSPORT_TAG = "secureTransport";
        public const string CONFIG_USER_NAME_TAG = "userName";
        public const string CONFIG_PASSWORD_TAG = "password";

        [UserConfigurable(CONFIG_HOST_TAG, 1, "SMTP Server", false)]
        public string Host { get; set; } = string.Empty;

        /// <summary>
        /// Starts at 25; this value stays unless binding assigns another port.
        /// </summary>
        [UserConfigurable(CONFIG_PORT_TAG, 2, "Port Number (default: 25)", true)]
        public int Port { get; set; } = 25;

        [UserConfigurable(CONFIG_FROM_TAG, 3, "From Address", false)]
        public string From { get; set; } = string.Empty;

        [UserConfigurable(CONFIG_SECURE_TRANSPORT_TAG, 4, "Use Secure Transport", false)]
        [AllowedValue("YES", "Yes")]
        [AllowedValue("NO", "No")]
        public string? UseSecureEncryptedTransport { get; set; }

        [UserConfigurable(CONFIG_REQUIRES_AUTHENTICATION_TAG, 5, "Use Authentication", false)]
        [AllowedValue("YES", "Yes")]
        [AllowedValue("NO", "No")]
        public string? UseAuthentication { get; set; }

        [UserConfigurable(CONFIG_USER_NAME_TAG, 6, "Authentication User ID", true)]
        public string? UserName { get; set; }

        [UserConfigurable(CONFIG_PASSWORD_TAG, 7, "Authentication Password", true)]
        [ConfigurationDataType(ConnectorConfigurationKey.DataType.Content)]
        public string? Password { get; set; }

        /// <summary>
        /// A null or blank setting gives false without consulting YesNoEnumerationKeyToBool; any
        /// other value is left to that converter.
        /// </summary>
        public bool EncryptedTransport =>
            !string.IsNullOrWhiteSpace(UseSecureEncryptedTransport)
            && ConnectorConfigurationKey.YesNoEnumerationKeyToBool(UseSecureEncryptedTransport);

        /// <summary>
        /// Builds a new EMailServerAuthentication on every read when authentication is switched on,
        /// otherwise returns null; UserName and Password are passed as stored even when they were
        /// never set, so the resulting fields may be null.
        /// </summary>
        public EMailServerAuthentication? Authentication =>
            string.IsNullOrWhiteSpace(UseAuthentication) == false
            && ConnectorConfigurationKey.YesNoEnumerationKeyToBool(UseAuthentication)
                ? new EMailServerAuthentication(UserName!, Password!)
                : null;
        
        /// <summary>
        /// True only when authentication is switched on but the configured user name or password is
        /// empty. For example, authentication on with UserName "mailer" and no Password gives true,
        /// while authentication off gives false whatever credentials are stored.
        /// </summary>
        public override bool RequiresAuthentication
        {
            get
            {
                if (Authentication == null)
                {
                    return false;
                }
                else
                {
                    return string.IsNullOrEmpty(Authentication.UserName) || string.IsNullOrEmpty(Authentication.Password);
                }
            }
        }
    }
    /// <summary>
    /// TaskConfig starts as the parsed XML templates and is overwritten with resolved values on
    /// each Execute, so later calls to GetParameterTemplates, TrySearch and FindErrors on the same
    /// instance see those resolved values instead of the original templates.
    /// </summary>
    public class EmailConnectorTask : FlowConnectorTask, IFlowConnectorTask
    {
        private readonly EMailConnectorConfiguration configuration;
        public EmailConnectorTask(System.Xml.Linq.XElement element, EMailConnectorConfiguration configuration)
        {
            this.configuration = configuration;
            TaskConfig = ParseEmailTaskConfig(element);
        }
        public EmailTaskConfig TaskConfig { get; }

        /// <summary>
        /// A null element and a null deserializer result both give an empty EmailTaskConfig;
        /// Execute throws for any config whose IsEmpty is true.
        /// </summary>
        public static EmailTaskConfig ParseEmailTaskConfig(System.Xml.Linq.XElement element)
        {
            if (element == null)
            {
                return new EmailTaskConfig();
            }
            // Turns the element back into XML text so that the generic serializer factory can read
            // it through a TextReader.
            return ElbeRix.Framework.DotNet.XmlSerializerFactory<EmailTaskConfig>.Deserialize(new StringReader(element.ToString()))
                ?? new EmailTaskConfig();
        }

        /// <summary>
        /// Each name declared here is a key that CalculateScripts later reads from the input
        /// dictionary, so a name changed in one place must be changed in the other; the attachments
        /// entry is built from AttachmentScript.
        /// </summary>
        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            return Task.FromResult<IEnumerable<TaskParameterTemplate>>(new List<TaskParameterTemplate>()
            {
                 new TaskParameterTemplate("from", TemplateString.Parse(TaskConfig.From)),
                 new TaskParameterTemplate("to", TemplateString.Parse(TaskConfig.To)),
                 new TaskParameterTemplate("cc", TemplateString.Parse(TaskConfig.Cc)),
                 new TaskParameterTemplate("bcc", TemplateString.Parse(TaskConfig.Bcc)),
                 new TaskParameterTemplate("subject", TemplateString.Parse(TaskConfig.Subject)),
                 new TaskParameterTemplate("body", TemplateString.Parse(TaskConfig.Body)),
                 new TaskParameterTemplate("attachments", TemplateString.Parse(TaskConfig.AttachmentScript)),
            });
        }

        public WorkflowVariable? GetOutputVariable(string targetName)
        {
            return null;
        }

        public bool IsReversible => false;

        public string DesignerDescription => $"Send E-mail to {TaskConfig.To}";

        /// <summary>
        /// Resolves every template before anything else, so the emptiness check on To applies to
        /// the evaluated recipient and not to the raw template; the mail itself is then sent
        /// synchronously inside this async method.
        /// </summary>
        public async Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<TaskAuthorization.ITaskAuthorization> taskAuthorization, ElbeRix.Flow.Engine.Runtime.Data.ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            if (TaskConfig.IsEmpty)
            {
                throw new System.NotSupportedException("Empty EmailTaskConfig");
            }

            var varSpace = new ReadOnlyDictionaryTrinketSpace(input);
            // Must run before the To check and before EmailExecutor, which read only the resolved
            // TaskConfig values.
            await CalculateScripts(varSpace);
            if (string.IsNullOrEmpty(TaskConfig.To))
            {
                throw new ConnectorException("Recipient e-mail cannot be empty for connector.");
            }

            // userName and password are the caller's credentials; EmailExecutor uses each of them
            // in place of the configured value when it is not blank.
            return new EmailExecutor(configuration).Execute(TaskConfig, userName, password);
        }

        /// <summary>
        /// Checks the template texts in the order listed and reports the first match; searchMatch
        /// is set to null when none of them matches.
        /// </summary>
        public bool TrySearch(SearchCondition searchCondition, out SearchMatch searchMatch)
        {
            var texts = new[]
            {
                TaskConfig.From,
                TaskConfig.Body,
                TaskConfig.To,
                TaskConfig.AttachmentScript,
                TaskConfig.Bcc,
                TaskConfig.Cc,
                TaskConfig.Subject,
            };
            foreach (var text in texts)
            {
                if (WorkflowSearch.TryMatchString(text, searchCondition, out searchMatch))
                {
                    return true;
                }
            }
            searchMatch = null;
            return false;
        }

        /// <summary>
        /// Overwrites each text field with its evaluated input converted to a string, then collects
        /// the attachments sequence into a list so that every provider exists before sending
        /// starts.
        /// </summary>
        private async Task CalculateScripts(ITrinketSpace trinkets)
        {
            TaskConfig.From = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("from")).Value;
            TaskConfig.To = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("to")).Value;
            TaskConfig.Cc = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("cc")).Value;
            TaskConfig.Bcc = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("bcc")).Value;
            TaskConfig.Body = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("body")).Value;
            TaskConfig.Subject = TrinketConvert.ConvertToStringTrinket(await trinkets.Read("subject")).Value;

            TaskConfig.AttachmentsData = await ConvertAttachments(await trinkets.Read("attachments")).ToListAsync();
        }
        /// <summary>
        /// A table yields one provider per row and a single record yields one; any other trinket,
        /// including null, yields none, so AttachmentsData becomes an empty list rather than null.
        /// </summary>
        private async IAsyncEnumerable<EmailAttachmentProvider> ConvertAttachments(Trinket trinket)
        {
            if (trinket is TableTrinket table)
            {
                // The reader is disposed when iteration ends, and ToListAsync always drives
                // iteration to that end.
                using (var reader = await table.GetReader())
                {
                    while (await reader.Read())
                    {
                        yield return ConvertAttachment(reader.ToRecordTrinket(table.FieldNames));
                    }
                }
                yield break;
            }
            if (trinket is RecordTrinket record)
            {
                yield return ConvertAttachment(record);
                yield break;
            }
        }
        /// <summary>
        /// Takes the file name and data members of a file record; the data is only wrapped here,
        /// and its stream is read when EmailExecutor calls Read.
        /// </summary>
        private EmailAttachmentProvider ConvertAttachment(RecordTrinket record)
        {
            return new EmailAttachmentProvider(TrinketConvert.ConvertToStringTrinket(record[RecordVariable.FileRecordFilenameMember]).Value,
                                               TrinketConvert.ConvertToBinaryStreamTrinket(record[RecordVariable.FileRecordDataMember]));
        }

        /// <summary>
        /// Reports template errors for every non-binary field first, then checks the attachment
        /// expression on its own, because that expression must produce a trinket rather than a
        /// string.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            foreach (var error in this.TaskConfig.GetNonBinaryTemplateStrings().SelectMany(s => s.FindErrorsForStringOutput(variableSpace, null)))
            {
                yield return error;
            }

            if (!string.IsNullOrEmpty(this.TaskConfig.AttachmentScript))
            {
                var attachmentScript = TemplateString.Parse(this.TaskConfig.AttachmentScript);
                string? error = null;
                WorkflowVariable? outputVariable = null;
                try
                {
                    // Blocks on the async check and catches any exception so that its message can
                    // be yielded afterwards, because C# does not allow a yield return inside a try
                    // block that has a catch clause.
                    outputVariable = Task.Run(async () => await attachmentScript.CheckExpressionsForTrinketOutput(variableSpace)).GetAwaiter().GetResult();
                }
                catch (System.Exception ex)
                {
                    error = ex.Message;
                }
                
                if (error != null)
                {
                    yield return new TaskConfigurationError(error!, true, null);
                }
                // Rejects a result that is not complex or whose shape does not match the file
                // record.
                if (outputVariable != null)
                {
                    if (outputVariable.IsComplex() == false
                        || outputVariable.AsComplex().QuacksLike(RecordVariable.FileRecord()) == false)
                    {
                        yield return new TaskConfigurationError("Attachments must be a file record or a table of file records.", true, null);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Sends one message built from a resolved EmailTaskConfig, using the connector's server
    /// settings.
    /// </summary>
    public class EmailExecutor
    {
        private readonly EMailConnectorConfiguration emailConfiguration;

        public EmailExecutor(EMailConnectorConfiguration configuration)
        {
            this.emailConfiguration = configuration;
        }

        public Trinket Execute(EmailTaskConfig taskConfig, string userName, string password)
        {
            // An empty task From is replaced by the configured From; the To string may hold
            // several comma-separated addresses, which MailMessage accepts.
            var mail = new MailMessage(
                string.IsNullOrEmpty(taskConfig.From)
                    ? emailConfiguration.From
                    : taskConfig.From,
                taskConfig.To,
                taskConfig.Subject,
                taskConfig.Body);
            
            mail.IsBodyHtml = taskConfig.IsHtml;
            // UTF-8 keeps non-ASCII body text intact whatever the platform default encoding is.
            mail.BodyEncoding = Encoding.UTF8;

            // Disposing the message also disposes its attachments and, with them, the streams
            // returned by Read.
            using (mail)
            {
                if (taskConfig.AttachmentsData != null)
                {
                    foreach (var file in taskConfig.AttachmentsData)
                    {
                        // Each Read blocks until the stream is available; the Attachment takes
                        // that stream and uses FileName as the attachment's name.
                        mail.Attachments.Add(new Attachment(file.Read(), file.FileName));
                    }
                }

                if (!string.IsNullOrEmpty(taskConfig.Cc))
                {
                    // Add accepts a comma-separated list, so a single field can carry several
                    // addresses.
                    mail.CC.Add(taskConfig.Cc);
                }
                if (!string.IsNullOrEmpty(taskConfig.Bcc))
                {
                    mail.Bcc.Add(taskConfig.Bcc);
                }

                using (SmtpClient smtp = new SmtpClient(emailConfiguration.Host, emailConfiguration.Port))
                {

                    smtp.EnableSsl = emailConfiguration.EncryptedTransport;
                    // Credentials are set only when authentication is switched on. A non-blank
                    // userName or password from the call replaces the configured value, each one
                    // on its own, so a caller may supply just a password and keep the configured
                    // user name.
                    if (emailConfiguration.Authentication != null)
                    {
                        smtp.UseDefaultCredentials = false;
                        smtp.Credentials = new NetworkCredential(
                            string.IsNullOrWhiteSpace(userName) ? emailConfiguration.Authentication.UserName : userName,
                            string.IsNullOrWhiteSpace(password) ? emailConfiguration.Authentication.Password : password);
                    }
                    // Send is synchronous and throws on delivery failure, and that exception
                    // propagates out of Execute.
                    smtp.Send(mail);
                }
            }

            // Returns a fixed string trinket as the task's result; it carries no information about
            // the delivery.
            return StringTrinket.Create(":)");
        }
    }

    /// <summary>
    /// Holds tag names for task-level settings and a parser for the secure transport attribute.
    /// </summary>
    internal class EmailHelper
    {
        public const string CONFIG_TO_TAG = "to";
        public const string CONFIG_CC_TAG = "cc";
        public const string CONFIG_BCC_TAG = "bcc";
        public const string CONFIG_SUBJECT_TAG = "subject";
        public const string CONFIG_BODY_TAG = "body";
        public const string CONFIG_IS_HTML_TAG = "isHTML";
        public const string CONFIG_ATTACHMENTS_TAG = "attachments";
        public const string CONFIG_VARIABLE_TAG = "variable";
        public const string CONFIG_NAME_TAG = "name";

        /// <summary>
        /// Returns false when the attribute is missing or is not a boolean; bool.TryParse ignores
        /// case, so "True" and "true" both give true.
        /// </summary>
        internal static bool ParseTransport(System.Xml.Linq.XElement el, System.Xml.Linq.XNamespace ns)
        {
            if (el.Attribute("secureTransport") == null)
            {
                return false;
            }
            bool value;
            return bool.TryParse(el.Attribute("secureTransport").Value, out value) && value;
        }
    }

    /// <summary>
    /// Holds one user name and password pair; the properties can be set only through the
    /// two-argument constructor.
    /// </summary>
    public class EMailServerAuthentication
    {
        public string UserName { get; private set; }
        public string Password { get; private set; }

        public EMailServerAuthentication()
        {

        }

        public EMailServerAuthentication(string userName, string password)
            : this()
        {
            this.UserName = userName;
            this.Password = password;
        }
    }
}
