/*
 * Wraps a single OPC UA client session for the connector. It either takes a ready session or
 * builds one from connector and session settings: it validates the application configuration,
 * makes sure an application certificate exists, picks an endpoint and chooses a user identity. On
 * top of that session it offers writes, reads, browses, method calls and attribute listings.
 * Session calls go through CurrentSession, which is set once in the constructor and never
 * replaced. The nested HistoricalAccess gets this service as both its aggregate source and its
 * session provider, so history reads share the session and processed reads look up aggregates
 * through GetServerCapabilitiesAggregateFunctions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Client;
using Opc.Ua.Configuration;
using TypeInfo = Opc.Ua.TypeInfo;
using ElbeRix.Flow.Connector.OPCUA.Configuration;

namespace ElbeRix.Flow.Connector.OPCUA
{
    /// <summary>
    /// The same instance acts as IOPCService and ISessionProvider for its HistoricalAccess, which
    /// reads CurrentSession through the provider on every call rather than caching it.
    /// </summary>
    internal class OPCService : IOPCService, IDisposable, ISessionProvider
    {
        /// <summary>
        /// Gets the current OPC session.
        /// </summary>
        public ISession CurrentSession { get; }

        /// <summary>
        /// Gets the historical access manager for reading past data values.
        /// </summary>
        public IHistoricalAccess History { get; }

        /// <summary>
        /// Initializes a new instance of the OPCService class with an existing session.
        /// </summary>
        /// <param name="session">The OPC UA session to use for communications.</param>
        public OPCService(ISession session)
        {
            // The session is stored as given with no checks, and every instance method
            // dereferences it, so callers must pass a live session.
            CurrentSession = session;
            // Passing this twice gives HistoricalAccess both this service's session and its
            // aggregate lookup.
            History = new HistoricalAccess(this, this);
        }

        /// <summary>
        /// Initializes a new instance of the OPCService class by creating a new session from configuration.
        /// </summary>
        /// <param name="configuration">The OPC UA connector configuration.</param>
        /// <param name="sessionConfiguration">The session-specific configuration.</param>
        public OPCService(OPCUAConnectorConfiguration configuration, SessionConfiguration sessionConfiguration)
            : this(GetSession(configuration, sessionConfiguration))
        {
        }

        /// <summary>
        /// Creates and configures a new OPC UA session based on the provided configuration.
        /// </summary>
        private static Session GetSession(OPCUAConnectorConfiguration configuration,
            SessionConfiguration sessionConfiguration)
        {
            try
            {
                // Converts the connector's application settings into the SDK's
                // ApplicationConfiguration, and every later step reads or changes this one object,
                // including ApplicationUri further down.
                var applicationConfiguration = configuration.AppConfig.ApplicationConfiguration.ToOPC();

                // Configure tracing mode
                if (configuration.AppConfig.EnableTracingMode == BooleanMode.Yes)
                {
                    // Trace settings from the configuration are applied only when
                    // EnableTracingMode is Yes; any other value leaves tracing as the SDK
                    // configured it.
                    applicationConfiguration.TraceConfiguration.ApplySettings();
                }

                // The asynchronous validation is blocked on with Wait(), so a failure surfaces as
                // an AggregateException, which the catch below flattens into a single message.
                applicationConfiguration.Validate(ApplicationType.Client).Wait();

                // Check and update application certificate if needed
                if (string.IsNullOrEmpty(applicationConfiguration.SecurityConfiguration.ApplicationCertificate.Thumbprint))
                {
                    // The certificate check runs only when no thumbprint is configured. An
                    // ApplicationInstance is built just for this, with false as the first argument
                    // and the configured minimum key size. With a thumbprint set, this step is
                    // skipped entirely.
                    var app = new ApplicationInstance
                    {
                        ApplicationType = ApplicationType.Client,
                        ConfigSectionName = "Client",
                        ApplicationConfiguration = applicationConfiguration
                    };

                    // Wait() blocks here too, so as with Validate, errors arrive wrapped in an
                    // AggregateException.
                    app.CheckApplicationInstanceCertificate(false, applicationConfiguration.SecurityConfiguration.MinimumCertificateKeySize).Wait();
                }

                // The URI is taken from the certificate only when a certificate object is loaded;
                // otherwise ApplicationUri keeps its configured value.
                if (applicationConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate != null)
                {
                    SetApplicationUriFromCertificate(applicationConfiguration);
                }

                // Security is requested only when UseSecurity equals "Yes" under ordinal,
                // case-sensitive string equality, so "yes" or "true" counts as no.
                // OperationTimeout is passed as the discovery timeout.
                var selectedEndpoint = CoreClientUtils.SelectEndpoint(configuration.ServerUrl, configuration.UseSecurity == "Yes", sessionConfiguration.OperationTimeout);
                var endpointConfiguration = EndpointConfiguration.Create(applicationConfiguration);
                // The endpoint is built without a ConfiguredEndpointCollection, pairing the
                // selected description with configuration values derived from the application
                // configuration.
                var endpoint = new ConfiguredEndpoint(null, selectedEndpoint, endpointConfiguration);

                IUserIdentity identity;

                // Each identity mode maps to one UserIdentity constructor. A mode outside the four
                // listed throws ArgumentOutOfRangeException, which the AggregateException handler
                // below doesn't catch, so it reaches the caller unchanged.
                switch (configuration.AppConfig.IdentityConfiguration.IdentityMode)
                {
                    case IdentityMode.Anonymous:
                        identity = new UserIdentity();
                        break;
                    case IdentityMode.Username:
                        // A null password becomes an empty string so that the username token can
                        // still be built; the username is passed as it is.
                        identity = new UserIdentity(configuration.AppConfig.IdentityConfiguration.Username, configuration.AppConfig.IdentityConfiguration.Password ?? string.Empty);
                        break;
                    case IdentityMode.Certificate:
                        identity = new UserIdentity(configuration.AppConfig.IdentityConfiguration.CertificateIdentifier);
                        break;
                    case IdentityMode.IdentityToken:
                        identity = new UserIdentity(configuration.AppConfig.IdentityConfiguration.IssuedIdentityToken);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Session.Create runs on the thread pool while the caller blocks. GetResult
                // rethrows the task's own exception rather than wrapping it, so a connection
                // failure reaches the caller with its own type. An empty or null SessionName falls
                // back to the application name.
                return Task.Run(() => Session.Create(applicationConfiguration, endpoint, sessionConfiguration.UpdateBeforeConnect, sessionConfiguration.CheckDomain, string.IsNullOrEmpty(sessionConfiguration.SessionName)
                    ? applicationConfiguration.ApplicationName
                    : sessionConfiguration.SessionName, (uint) sessionConfiguration.SessionTimeout, identity, sessionConfiguration.PreferredLocales)).GetAwaiter().GetResult();
            }
            catch (AggregateException ae)
            {
                // Joins the message of every inner exception, separated by CRLF. For example, two
                // inner messages "A" and "B" give "A\r\nB". The new Exception carries only this
                // text, not the inner exceptions themselves.
                var errorMessage = "";
                for (int i = 0; i < ae.InnerExceptions.Count; i++)
                {
                    Exception exception = ae.InnerExceptions[i];
                    if (i > 0)
                        errorMessage += "\r\n";
                    errorMessage += exception.Message;
                }
                throw new Exception(errorMessage);
            }
        }

        /// <summary>
        /// Extracts and sets the application URI from the certificate's SubjectAlternativeName extension.
        /// </summary>
        private static void SetApplicationUriFromCertificate(ApplicationConfiguration applicationConfiguration)
        {
            // Takes the first certificate extension with this OID, wraps its raw bytes in
            // AsnEncodedData and formats it with Format(true), one entry per line. text is null
            // when the certificate has no such extension.
            var text = (from n in applicationConfiguration.SecurityConfiguration.ApplicationCertificate.Certificate.Extensions.Cast<System.Security.Cryptography.X509Certificates.X509Extension>()
                        where n.Oid.Value == "2.5.29.17"
                        select new System.Security.Cryptography.AsnEncodedData(n.Oid, n.RawData)).Select(n => n.Format(true)).FirstOrDefault();

            if (text == null)
            {
                throw new Exception("Application Certificate is invalid. URL is missing or invalid.");
            }

            // Splits the formatted text on Environment.NewLine and picks the first line that
            // begins with "URL", ignoring case.
            var str = (from p in text.Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)
                       where p.StartsWith("URL", StringComparison.OrdinalIgnoreCase)
                       select p).FirstOrDefault();

            if (string.IsNullOrEmpty(str))
            {
                throw new Exception("Application Certificate is invalid. URL is missing or invalid.");
            }

            // The chosen line must split on '=' into exactly two parts: "URL=urn:host:app" yields
            // "urn:host:app". A URI that itself contains '=' gives more than two parts and is
            // rejected with the same message as a missing one.
            var strArray = str.Split(new[] { '=' });
            if (strArray.Length != 2)
            {
                throw new Exception("Application Certificate is invalid. URL is missing or invalid.");
            }

            // Overwrites any configured ApplicationUri with the value read from the certificate.
            applicationConfiguration.ApplicationUri = strArray[1];
        }

        /// <summary>
        /// Writes a value to an OPC node using the specified built-in type.
        /// </summary>
        public ResponseHeader WriteData(NodeId nodeId, object value, BuiltInType type)
        {
            // Builds one WriteValue aimed at the Value attribute and sends it in a single-item
            // Write.
            WriteValue nodeToWrite = new WriteValue();
            nodeToWrite.NodeId = nodeId;
            nodeToWrite.AttributeId = Attributes.Value;
            // The value goes through its string form: an int 42 with type Double becomes "42" and
            // then 42.0. value must not be null, since ToString is called on it before anything is
            // sent.
            nodeToWrite.Value.Value = ChangeType(value.ToString(), type);
            nodeToWrite.Value.StatusCode = StatusCodes.Good;
            // DateTime.MinValue is the SDK's unset timestamp, so the written value carries neither
            // a server nor a source time.
            nodeToWrite.Value.ServerTimestamp = DateTime.MinValue;
            nodeToWrite.Value.SourceTimestamp = DateTime.MinValue;
            WriteValueCollection nodesToWrite = new WriteValueCollection();
            nodesToWrite.Add(nodeToWrite);

            StatusCodeCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            // A null request header lets the session fill in a default one.
            ResponseHeader responseHeader = CurrentSession.Write(null, nodesToWrite, out results, out diagnosticInfos);
            
            // ValidateResponse throws when the number of results differs from the single item
            // sent, which guarantees that results[0] exists below.
            ClientBase.ValidateResponse(results, nodesToWrite);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToWrite);

            // A bad status for the item is raised as ServiceResultException; good and uncertain
            // statuses both fall through, and the response header is returned.
            if (StatusCode.IsBad(results[0]))
            {
                throw new ServiceResultException(results[0]);
            }

            return responseHeader;
        }

        /// <summary>
        /// Writes a string value to an OPC node attribute with automatic type conversion.
        /// </summary>
        public ResponseHeader WriteAttribute(NodeId nodeId, uint attribute, string value)
        {
            // Performs the same single-item write as WriteData, but on any attribute id, with the
            // target type derived from the attribute instead of passed in.
            WriteValue nodeToWrite = new WriteValue();
            nodeToWrite.NodeId = nodeId;
            nodeToWrite.AttributeId = attribute;
            // Attributes.GetBuiltInType picks the conversion from the attribute's standard type.
            // Types with no case in ChangeType receive the raw string unchanged.
            nodeToWrite.Value.Value = ChangeType(value, Attributes.GetBuiltInType(attribute));
            nodeToWrite.Value.StatusCode = StatusCodes.Good;
            nodeToWrite.Value.ServerTimestamp = DateTime.MinValue;
            nodeToWrite.Value.SourceTimestamp = DateTime.MinValue;
            WriteValueCollection nodesToWrite = new WriteValueCollection();
            nodesToWrite.Add(nodeToWrite);

            StatusCodeCollection results;
            DiagnosticInfoCollection diagnosticInfos;
            ResponseHeader responseHeader = CurrentSession.Write(null, nodesToWrite, out results, out diagnosticInfos);

            ClientBase.ValidateResponse(results, nodesToWrite);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToWrite);

            if (StatusCode.IsBad(results[0]))
            {
                throw new ServiceResultException(results[0]);
            }

            return responseHeader;
        }

        /// <summary>
        /// Converts a string value to the specified OPC built-in type.
        /// </summary>
        /// <param name="x">The string value to convert.</param>
        /// <param name="builtInType">The target OPC type.</param>
        public static object ChangeType(string x, BuiltInType builtInType)
        {
            // Converts using the Convert methods with the current culture, so "1.5" parses as 1.5
            // only where the dot is the decimal separator. Out-of-range text throws
            // OverflowException (for example "300" to Byte), and non-numeric text throws
            // FormatException. Boolean accepts "True" or "false" in any case, but not "1". A null
            // string gives false or 0 for the listed types. Every other type, String included,
            // returns x unchanged.
            switch (builtInType)
            {
                case BuiltInType.Boolean: return Convert.ToBoolean(x);
                case BuiltInType.SByte: return Convert.ToSByte(x);
                case BuiltInType.Byte: return Convert.ToByte(x);
                case BuiltInType.Int16: return Convert.ToInt16(x);
                case BuiltInType.UInt16: return Convert.ToUInt16(x);
                case BuiltInType.Int32: return Convert.ToInt32(x);
                case BuiltInType.UInt32: return Convert.ToUInt32(x);
                case BuiltInType.Int64: return Convert.ToInt64(x);
                case BuiltInType.UInt64: return Convert.ToUInt64(x);
                case BuiltInType.Float: return Convert.ToSingle(x);
                case BuiltInType.Double: return Convert.ToDouble(x);
                default: return x;
            }
        }

        /// <summary>
        /// Browses the node hierarchy from the specified source node and returns referenced child nodes.
        /// </summary>
        public ReferenceDescriptionCollection BrowseFromNode(NodeId sourceId, NodeClass nodeClass,
            BrowseDirection direction, ReferenceType referenceType, bool includeSubTypes)
        {
            // The connector's own direction, reference type and node class values are cast
            // straight to OPC numbers, so those enums must hold the OPC UA values. The reference
            // type becomes a numeric NodeId in namespace 0, and nodeClass is used as a bit mask.
            var nodeToBrowse = new BrowseDescription
            {
                NodeId = sourceId,
                BrowseDirection = (Opc.Ua.BrowseDirection)direction,
                ReferenceTypeId = new NodeId((uint)referenceType),
                IncludeSubtypes = includeSubTypes,
                NodeClassMask = (uint)nodeClass,
                ResultMask = (uint)BrowseResultMask.All
            };

            BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
            nodesToBrowse.Add(nodeToBrowse);

            return Utils.Browse(CurrentSession, nodesToBrowse, false);
        }

        /// <summary>
        /// Browses the node hierarchy from the specified source node and returns all aggregate and organized references.
        /// </summary>
        public ReferenceDescriptionCollection BrowseFromNode(NodeId sourceId, NodeClass nodeClassMask)
        {
            //Aggregates
            BrowseDescription nodeToBrowse1 = new BrowseDescription();
            // The first description follows forward Aggregates references, whose subtypes include
            // HasComponent and HasProperty, so a node's components and properties are both
            // returned.
            nodeToBrowse1.NodeId = sourceId;
            nodeToBrowse1.BrowseDirection = Opc.Ua.BrowseDirection.Forward;
            nodeToBrowse1.ReferenceTypeId = ReferenceTypeIds.Aggregates;
            nodeToBrowse1.IncludeSubtypes = true;
            nodeToBrowse1.NodeClassMask = (uint)nodeClassMask;
            nodeToBrowse1.ResultMask = (uint)BrowseResultMask.All;

            //Organizes
            BrowseDescription nodeToBrowse2 = new BrowseDescription();
            // The second description follows forward Organizes references. Both descriptions go
            // out in one browse call and share the same node class mask, and a mask of 0 admits
            // every class.
            nodeToBrowse2.NodeId = sourceId;
            nodeToBrowse2.BrowseDirection = Opc.Ua.BrowseDirection.Forward;
            nodeToBrowse2.ReferenceTypeId = ReferenceTypeIds.Organizes;
            nodeToBrowse2.IncludeSubtypes = true;
            nodeToBrowse2.NodeClassMask = (uint)nodeClassMask;
            nodeToBrowse2.ResultMask = (uint)BrowseResultMask.All;

            BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
            nodesToBrowse.Add(nodeToBrowse1);
            nodesToBrowse.Add(nodeToBrowse2);

            return Utils.Browse(CurrentSession, nodesToBrowse, false);
        }

        /// <summary>
        /// Reads the current value of an OPC node.
        /// </summary>
        public DataValue ReadValue(NodeId sourceId)
        {
            return CurrentSession.ReadValue(sourceId);
        }

        /// <summary>
        /// Calls a method on an OPC object node with the specified arguments.
        /// </summary>
        public IList<object> Call(string methodNodeId, string methodMethodId, params object[] args)
        {
            // Both strings are turned into NodeIds by the explicit conversion, so they must be in
            // NodeId text form such as "ns=2;s=Motor"; text that can't be parsed throws. The
            // object node comes first, then the method node.
            return CurrentSession.Call((NodeId)methodNodeId, (NodeId)methodMethodId, args);
        }

        /// <summary>
        /// Reads values for multiple OPC nodes.
        /// </summary>
        internal DataValueCollection ReadValues(ReadValueIdCollection nodesToRead)
        {
            // maxAge 0 asks the server for a current value rather than a cached one, and no
            // timestamps are requested. Results come back in request order, which every caller
            // relies on to pair results[i] with nodesToRead[i].
            CurrentSession.Read(null, 0, TimestampsToReturn.Neither, nodesToRead, out var results, out var diagnosticInfos);
            // Throws when the result count doesn't match the request count, so callers can index
            // results by request position.
            ClientBase.ValidateResponse(results, nodesToRead);
            ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);
            return results;
        }

        /// <summary>
        /// Reads properties for a collection of OPC references.
        /// </summary>
        internal List<OPCAttribute> GetPropertyValues(Opc.Ua.ReferenceDescriptionCollection references)
        {
            List<OPCAttribute> propertyValues = new List<OPCAttribute>();
            // References whose ExpandedNodeId is absolute can't be read as a local NodeId and are
            // dropped first. readableReferences is kept as a list so that its indexes line up with
            // the read results.
            var readableReferences = references.Where(r => !r.NodeId.IsAbsolute).ToList();
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection((from r in readableReferences
                                                                           select new ReadValueId
                                                                           {
                                                                               NodeId = (NodeId)r.NodeId,
                                                                               AttributeId = Attributes.Value
                                                                           }));

            var results = ReadValues(nodesToRead);
            for (var i = 0; i < results.Count; i++)
            {
                // Unknown nodes are left out of the list entirely. Any other bad status still
                // yields an entry whose Value is the status text and whose DataType is empty.
                if (results[i].StatusCode == StatusCodes.BadNodeIdUnknown)
                {
                    continue;
                }

                // Name is the reference description formatted as text.
                var name = Opc.Ua.Utils.Format("{0}", readableReferences[i]);
                var value = "";
                var dataType = "";
                if (StatusCode.IsBad(results[i].StatusCode))
                {
                    value = Opc.Ua.Utils.Format("{0}", results[i].StatusCode);
                }
                else
                {
                    TypeInfo type = TypeInfo.Construct(results[i].Value);
                    dataType = type.BuiltInType.ToString();
                    // A ValueRank of 0 or more marks an array: an Int32 value with rank 1 reports
                    // "Int32[]", while a scalar with rank -1 reports "Int32".
                    if (type.ValueRank >= 0) dataType += "[]";
                    value = Opc.Ua.Utils.Format("{0}", results[i].Value);
                }
                propertyValues.Add(new OPCAttribute
                {
                    Name = name,
                    DataType = dataType,
                    Value = value
                });
            }

            return propertyValues;
        }

        /// <summary>
        /// Gets the .NET Type for an OPC node value based on its data type and value rank.
        /// </summary>
        public Type GetNodeDataType(NodeId sourceId)
        {
            try
            {
                // Reads DataType and ValueRank in one request, so results[0] holds the data type
                // NodeId and results[1] holds the rank.
                ReadValueIdCollection nodesToRead = new ReadValueIdCollection { new ReadValueId() { NodeId = sourceId, AttributeId = Attributes.DataType },
                                                                        new ReadValueId() { NodeId = sourceId, AttributeId = Attributes.ValueRank } };

                DataValueCollection results = ReadValues(nodesToRead);

                // Any failure in this block, including this exception and unexpected values in
                // either result, ends up in the catch below, which wraps it once more. The final
                // message therefore contains this text inside parentheses.
                if (StatusCode.IsBad(results[0].StatusCode))
                {
                    String errorLogMessage = "Unable to read data type of node " + sourceId.Identifier;
                    //Log error
                    Opc.Ua.Utils.Trace(errorLogMessage + ". Status code: " + results[0].StatusCode);
                    throw new Exception(String.Format("{0} (Status code: {1})", errorLogMessage, results[0].StatusCode));
                }
                // The DataType value must be a NodeId with a numeric identifier, whose uint is
                // handed to TypeConvert.GetOPCType. A string or GUID identifier fails the cast and
                // lands in the catch.
                var dataType = TypeConvert.GetOPCType((uint)((results[0].Value as NodeId)).Identifier);
                var valueRank = (int)results[1].Value;
                // A rank of 0 or above turns the mapped type T into T[], so rank 1 gives T[].
                // Negative ranks, such as -1 for a scalar, return T itself.
                if (valueRank >= 0)
                {
                    return dataType.MakeArrayType();
                }
                return dataType;
            }
            catch (Exception ex)
            {
                // Every failure is rewrapped as a plain Exception that names the node identifier
                // and appends the original message, while the trace keeps the original exception.
                String errorLogMessage = "Unable to read data type of node " + sourceId.Identifier;
                Opc.Ua.Utils.Trace(ex, errorLogMessage);
                throw new Exception(errorLogMessage + " (" + ex.Message + ")");
            }
        }

        /// <summary>
        /// Reads specific attributes from an OPC node.
        /// </summary>
        public List<OPCAttribute> GetAttribute(NodeId sourceId, params uint[] attributeIds)
        {
            var attributes = new List<OPCAttribute>();
            // Builds one ReadValueId per requested attribute id, in argument order; a duplicate id
            // is read and listed twice.
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection(attributeIds
                .Select(attributeId => new ReadValueId() { NodeId = sourceId, AttributeId = attributeId }));

            var results = ReadValues(nodesToRead);
            for (var i = 0; i < results.Count; i++)
            {
                string dataType;
                int dataTypeId = 0;

                // BadAttributeIdInvalid means the node's class has no such attribute, so the
                // attribute is omitted rather than reported.
                if (results[i].StatusCode == StatusCodes.BadAttributeIdInvalid)
                {
                    continue;
                }

                var value = "";
                if (StatusCode.IsBad(results[i].StatusCode))
                {
                    // For any other bad status, DataType holds the formatted standard data type
                    // NodeId of that attribute, Value holds the status text, and DataTypeId stays
                    // 0.
                    dataType = Opc.Ua.Utils.Format("{0}", Attributes.GetDataTypeId(nodesToRead[i].AttributeId));
                    value = Opc.Ua.Utils.Format("{0}", results[i].StatusCode);
                }
                else
                {
                    var type = TypeInfo.Construct(results[i].Value);
                    dataType = type.BuiltInType.ToString();
                    // DataTypeId is the numeric BuiltInType of the value, for example 6 for Int32.
                    dataTypeId = (int)type.BuiltInType;
                    if (type.ValueRank >= 0) dataType += "[]";
                    value = Opc.Ua.Utils.Format("{0}", results[i].Value);
                }

                // Name is the attribute's standard browse name, such as "DisplayName", and Id
                // echoes the requested attribute id.
                attributes.Add(new OPCAttribute
                {
                    Name = Attributes.GetBrowseName(nodesToRead[i].AttributeId),
                    DataType = dataType,
                    DataTypeId = dataTypeId,
                    Value = value,
                    Id = nodesToRead[i].AttributeId
                });
            }

            return attributes;
        }

        /// <summary>
        /// Reads all standard attributes (Ids 2-22) from an OPC node.
        /// </summary>
        public List<OPCAttribute> GetAttributes(NodeId sourceId)
        {
            var attributes = new List<OPCAttribute>();
            ReadValueIdCollection nodesToRead = new ReadValueIdCollection();

            // Requests every standard attribute id from NodeClass through UserExecutable, 21 reads
            // in one call.
            for (uint attrId = Attributes.NodeClass; attrId <= Attributes.UserExecutable; attrId++)
            {
                ReadValueId itemToRead = new ReadValueId();
                itemToRead.NodeId = sourceId;
                itemToRead.AttributeId = attrId;
                nodesToRead.Add(itemToRead);
            }

            var results = ReadValues(nodesToRead);
            for (var i = 0; i < results.Count; i++)
            {
                string dataType;
                int dataTypeId = 0;

                // Results are turned into OPCAttributes exactly as in GetAttribute: attributes the
                // node's class lacks are skipped, and other bad statuses are kept with the status
                // text as Value.
                if (results[i].StatusCode == StatusCodes.BadAttributeIdInvalid)
                {
                    continue;
                }

                var value = "";
                if (StatusCode.IsBad(results[i].StatusCode))
                {
                    dataType = Opc.Ua.Utils.Format("{0}", Attributes.GetDataTypeId(nodesToRead[i].AttributeId));
                    value = Opc.Ua.Utils.Format("{0}", results[i].StatusCode);
                }
                else
                {
                    var type = TypeInfo.Construct(results[i].Value);
                    dataType = type.BuiltInType.ToString();
                    dataTypeId = (int)type.BuiltInType;
                    if (type.ValueRank >= 0) dataType += "[]";
                    value = Opc.Ua.Utils.Format("{0}", results[i].Value);
                }

                attributes.Add(new OPCAttribute
                {
                    Name = Attributes.GetBrowseName(nodesToRead[i].AttributeId),
                    DataType = dataType,
                    Value = value,
                    DataTypeId = dataTypeId,
                    Id = nodesToRead[i].AttributeId
                });
            }

            return attributes;
        }

        /// <summary>
        /// Gets all property references of an OPC node using the HasProperty reference type.
        /// </summary>
        public ReferenceDescriptionCollection GetProperties(NodeId sourceId)
        {
            // Follows only forward HasProperty references, with subtypes included. A NodeClassMask
            // of 0 lets properties of every node class through.
            var nodeToBrowse = new BrowseDescription
            {
                NodeId = sourceId,
                BrowseDirection = Opc.Ua.BrowseDirection.Forward,
                ReferenceTypeId = ReferenceTypeIds.HasProperty,
                IncludeSubtypes = true,
                NodeClassMask = 0,
                ResultMask = (uint)BrowseResultMask.All
            };

            BrowseDescriptionCollection nodesToBrowse = new BrowseDescriptionCollection();
            nodesToBrowse.Add(nodeToBrowse);

            return Utils.Browse(CurrentSession, nodesToBrowse, false);
        }

        /// <summary>
        /// Holds no cleanup, so disposing this service neither closes nor disposes CurrentSession.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs the standard dispose pattern; the finalizer is suppressed after Dispose(true).
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Retrieves available aggregate functions from the server.
        /// </summary>
        public List<AvailableAggregate> GetServerCapabilitiesAggregateFunctions()
        {
            var availableFunctions = new List<AvailableAggregate>();

            // Fetch the aggregateFunctions node
            ILocalNode aggregateFunctionsNode = CurrentSession.NodeCache.Find(Opc.Ua.ObjectIds.Server_ServerCapabilities_AggregateFunctions) as ILocalNode;

            if (aggregateFunctionsNode != null)
            {
                // Browse all references from the aggregateFunctions node
                var referenceDescriptions = aggregateFunctionsNode.References.Find(
                    Opc.Ua.ReferenceTypeIds.HierarchicalReferences,
                    false,
                    true,
                    CurrentSession.TypeTree);

                // Extract details from the references
                foreach (var rd in referenceDescriptions)
                {
                    // Each target is looked up again and kept only if its type definition is
                    // exactly AggregateFunctionType; a target that isn't an ILocalNode is skipped.
                    ILocalNode node = CurrentSession.NodeCache.Find(rd.TargetId) as ILocalNode;
                    if (node != null && node.TypeDefinitionId == Opc.Ua.ObjectTypeIds.AggregateFunctionType)
                    {
                        var functionDetails = new AvailableAggregate
                        {
                            NodeId = node.NodeId,
                            DisplayName = CurrentSession.NodeCache.GetDisplayText(node)
                        };

                        availableFunctions.Add(functionDetails);
                    }
                }

                // When the node exists but yields no aggregate function objects, five standard
                // aggregates are assumed. Their DisplayName strings are what ReadProcesses matches
                // against.
                if (availableFunctions.Count == 0)
                {
                    availableFunctions.Add(new AvailableAggregate { NodeId = Opc.Ua.ObjectIds.AggregateFunction_Interpolative, DisplayName = "Interpolative" });
                    availableFunctions.Add(new AvailableAggregate { NodeId = Opc.Ua.ObjectIds.AggregateFunction_Average, DisplayName = "Average" });
                    availableFunctions.Add(new AvailableAggregate { NodeId = Opc.Ua.ObjectIds.AggregateFunction_TimeAverage, DisplayName = "TimeAverage" });
                    availableFunctions.Add(new AvailableAggregate { NodeId = Opc.Ua.ObjectIds.AggregateFunction_Total, DisplayName = "Total" });
                    availableFunctions.Add(new AvailableAggregate { NodeId = Opc.Ua.ObjectIds.AggregateFunction_Count, DisplayName = "Count" });
                }
            }

            return availableFunctions;
        }

        /// <summary>
        /// Provides methods for accessing historical OPC data in raw, processed, and at-time formats.
        /// </summary>
        public class HistoricalAccess : IHistoricalAccess
        {
            /// <summary>
            /// _service supplies the aggregate list and _sessionProvider the session; OPCService
            /// passes itself for both.
            /// </summary>
            private readonly IOPCService _service;
            private readonly ISessionProvider _sessionProvider;

            /// <summary>
            /// Initializes a new instance of the HistoricalAccess class.
            /// </summary>
            public HistoricalAccess(IOPCService service, ISessionProvider sessionProvider)
            {
                _service = service;
                _sessionProvider = sessionProvider;
            }

            /// <summary>
            /// Reads historical raw data for an OPC node between optional time bounds.
            /// </summary>
            public HistoryData ReadRaw(NodeId nodeId, DateTime? startTime, DateTime? endTime, int? numValuesPerNode, bool returnBounds, bool isReadModified, SessionConfiguration sessionConfig)
            {
                ReadRawModifiedDetails historyReadRawDetails = new ReadRawModifiedDetails();

                // Local times are converted to UTC, so 10:00 at UTC+2 is sent as 08:00. A missing
                // bound becomes DateTime.MinValue, which a raw read treats as an unspecified
                // bound.
                historyReadRawDetails.StartTime = startTime != null ? startTime.Value.ToUniversalTime() : DateTime.MinValue;
                historyReadRawDetails.EndTime = endTime != null ? endTime.Value.ToUniversalTime() : DateTime.MinValue;
                // A null count becomes 0, which the standard treats as no per-node limit. A
                // negative int is cast without a check, so -1 becomes 4294967295.
                historyReadRawDetails.NumValuesPerNode = (uint)(numValuesPerNode != null ? numValuesPerNode.Value : 0);
                historyReadRawDetails.IsReadModified = isReadModified;
                historyReadRawDetails.ReturnBounds = returnBounds;

                HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
                nodesToRead.Add(new HistoryReadValueId { NodeId = nodeId });

                // Sends one history read with a null header, both timestamps requested, and false
                // so that continuation points aren't released.
                _sessionProvider.CurrentSession.HistoryRead(
                    null,
                    new ExtensionObject(historyReadRawDetails),
                    TimestampsToReturn.Both,
                    false,
                    nodesToRead,
                    out var results,
                    out var diagnosticInfos);

                // These checks throw when the result count doesn't match the single node
                // requested, which guarantees that results[0] exists.
                ClientBase.ValidateResponse(results, nodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);

                if (StatusCode.IsBad(results[0].StatusCode))
                {
                    throw new ServiceResultException(results[0].StatusCode);
                }

                // ToEncodeable unpacks the ExtensionObject body, and the as-cast returns null if
                // that body isn't a HistoryData.
                return ExtensionObject.ToEncodeable(results[0].HistoryData) as HistoryData;
            }

            /// <summary>
            /// Reads historical processed data using the server aggregate function with the given name.
            /// </summary>
            public HistoryData ReadProcesses(NodeId nodeId, DateTime startTime, DateTime endTime, int processingInterval, string aggregate)
            {
                // Fetches the aggregate list on every call and matches DisplayName exactly and
                // case-sensitively: "Average" matches, but "average" throws the unknown-aggregate
                // exception.
                var method = _service.GetServerCapabilitiesAggregateFunctions().FirstOrDefault(c => c.DisplayName == aggregate);

                if (method == null)
                {
                    throw new Exception("Unknown aggregate, " + aggregate);
                }

                ReadProcessedDetails historyReadProcessedDetails = new ReadProcessedDetails();
                historyReadProcessedDetails.StartTime = startTime.ToUniversalTime();
                historyReadProcessedDetails.EndTime = endTime.ToUniversalTime();
                // processingInterval sets the length of each aggregate interval in the units
                // ReadProcessedDetails defines, which is milliseconds.
                historyReadProcessedDetails.ProcessingInterval = processingInterval;
                historyReadProcessedDetails.AggregateType.Add(method.NodeId);
                // Only the one chosen aggregate is requested, and the server applies its own
                // default aggregate configuration.
                historyReadProcessedDetails.AggregateConfiguration.UseServerCapabilitiesDefaults = true;

                HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
                nodesToRead.Add(new HistoryReadValueId { NodeId = nodeId });

                _sessionProvider.CurrentSession.HistoryRead(
                    null,
                    new ExtensionObject(historyReadProcessedDetails),
                    TimestampsToReturn.Both,
                    false,
                    nodesToRead,
                    out var results,
                    out var diagnosticInfos);

                ClientBase.ValidateResponse(results, nodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);

                if (StatusCode.IsBad(results[0].StatusCode))
                {
                    throw new ServiceResultException(results[0].StatusCode);
                }

                return ExtensionObject.ToEncodeable(results[0].HistoryData) as HistoryData;
            }

            /// <summary>
            /// Reads historical data at specific time intervals starting from a given timestamp with optional bounding.
            /// </summary>
            public HistoryData ReadAtTime(NodeId nodeId, DateTime startTime, int numValues, bool useSimpleBounds, int timeStep)
            {
                ReadAtTimeDetails historyReadAtTimeDetails = new ReadAtTimeDetails();
                historyReadAtTimeDetails.UseSimpleBounds = useSimpleBounds;
                // Request times start at startTime in UTC and advance by timeStep milliseconds.
                // For example, numValues 3 with timeStep 500 gives t, t+500 ms and t+1000 ms.
                // numValues of 0 or less sends an empty list, and a negative step walks backwards
                // in time.
                DateTime t = startTime.ToUniversalTime();

                for (int i = 0; i < numValues; i++)
                {
                    historyReadAtTimeDetails.ReqTimes.Add(t.AddMilliseconds(i * timeStep));
                }

                HistoryReadValueIdCollection nodesToRead = new HistoryReadValueIdCollection();
                nodesToRead.Add(new HistoryReadValueId { NodeId = nodeId });

                // The at-time request goes through the same single-node history read, validation
                // and bad-status check as ReadRaw and ReadProcesses.
                _sessionProvider.CurrentSession.HistoryRead(
                    null,
                    new ExtensionObject(historyReadAtTimeDetails),
                    TimestampsToReturn.Both,
                    false,
                    nodesToRead,
                    out var results,
                    out var diagnosticInfos);

                ClientBase.ValidateResponse(results, nodesToRead);
                ClientBase.ValidateDiagnosticInfos(diagnosticInfos, nodesToRead);

                if (StatusCode.IsBad(results[0].StatusCode))
                {
                    throw new ServiceResultException(results[0].StatusCode);
                }

                // Unpacks the result as in ReadRaw and returns null when the body isn't a
                // HistoryData.
                return ExtensionObject.ToEncodeable(results[0].HistoryData) as HistoryData;
            }
        }
    }
}
