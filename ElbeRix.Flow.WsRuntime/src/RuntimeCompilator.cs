/*
 * Generates C# source for a SOAP client proxy from a WSDL. CreateAssemblySourceCode asks
 * CreateCompileUnit for a CodeDOM tree, renders it with the shared C# provider and can strip
 * IsNullable=true from the text. CreateCompileUnit downloads and parses the WSDL through
 * CreateServiceDescription and imports it as client code. It then edits each generated type whose
 * first base type is SoapHttpClientProtocol: its non-constructor methods get a TraceExtension
 * attribute, and for Base64 authentication it gains a GetWebRequest override that adds a Base64
 * user:password header. Import errors, import warnings and unreachable WSDLs all surface as
 * NotSupportedException.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web.Services.Description;
using System.Xml.Serialization;

namespace ElbeRix.Flow.WsRuntime
{
    public class RuntimeCompilator
    {
        /// <summary>
        /// Shared C# provider: it renders the source here, and WsWrapper uses the same instance to
        /// compile that source.
        /// </summary>
        public static CodeDomProvider CodeProvider = CodeDomProvider.CreateProvider("CSharp");

        public static string CreateAssemblySourceCode(WsDefinition serviceDefinition, ILoggingConfiguration logSettings = null)
        {
            var codeCompileUnit = CreateCompileUnit(serviceDefinition, logSettings);
            
            var stringBuilder = new StringBuilder();
            using (var stringWriter = new StringWriter(stringBuilder))
            {
                CodeProvider.GenerateCodeFromCompileUnit(codeCompileUnit, stringWriter, new CodeGeneratorOptions());
            }

            var soapWsSourceCode = stringBuilder.ToString();
            // The IsNullable text is removed after rendering. For example (IsNullable=true,
            // Order=0) becomes ( Order=0), (Order=0, IsNullable=true) becomes (Order=0), and a
            // lone (IsNullable=true) becomes (). The forms with commas are replaced first so that
            // no stray comma is left.
            if (serviceDefinition.RemoveIsNullableXmlAttribute)
            {
                soapWsSourceCode = soapWsSourceCode.Replace("IsNullable=true,", string.Empty).Replace(", IsNullable=true", string.Empty).Replace("IsNullable=true", string.Empty);
            }

            return soapWsSourceCode;
        }

        private static CodeCompileUnit CreateCompileUnit(WsDefinition serviceDefinition, ILoggingConfiguration logSettings = null)
        {
            // ProtocolName takes the SoapVersion string straight from the definition and selects
            // which SOAP binding of the WSDL the importer generates code for.
            var importer =
                new ServiceDescriptionImporter
                    {
                        ProtocolName = serviceDefinition.SoapVersion
                    };

            importer.AddServiceDescription(CreateServiceDescription(serviceDefinition.Wsdl), null, null);

            // Client style makes the importer emit a proxy class derived from
            // SoapHttpClientProtocol, which the loop below looks for. GenerateProperties makes
            // data types expose properties instead of public fields.
            importer.Style = ServiceDescriptionImportStyle.Client;
            importer.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties;

            // The namespace has no name, so the generated types land in the global namespace and
            // can be created by bare type name after compilation.
            var codeNamespace = new CodeNamespace();
            var codeCompileUnit = new CodeCompileUnit();
            codeCompileUnit.Namespaces.Add(codeNamespace);

            ServiceDescriptionImportWarnings importWarnings;
            try
            {
                importWarnings = importer.Import(codeNamespace, codeCompileUnit);
            }
            catch(InvalidOperationException ex)
            {
                // The inner exception, when present, is appended in full after the importer's
                // message inside the NotSupportedException.
                var message = ex.Message;
                if (ex.InnerException != null)
                {
                    message = string.Format("{0}{1}Inner Exception:{2}{3}", message, Environment.NewLine, Environment.NewLine, ex.InnerException);
                }
                throw new NotSupportedException("Exception was thrown when importing the Service Description." + Environment.NewLine + Environment.NewLine +
                    "Please ensure that the Maximo Integration system properties \"mxe.int.wsdlincludesschema\" and \"mxe.int.resolveschema\" has been enabled." + Environment.NewLine + Environment.NewLine +
                    "Exception:" + Environment.NewLine + message);
            }
            
            // Any nonzero warning flag is fatal, so a WSDL that imports only partly is rejected
            // and yields no proxy.
            if (importWarnings != 0)
                throw new NotSupportedException("Import warning occurred calling webservice. Warning:" + Environment.NewLine + importWarnings);

            // Needed because the GetWebRequest override snippet names HttpWebRequest without a
            // namespace.
            codeNamespace.Imports.Add(new CodeNamespaceImport("System.Net"));

            foreach (CodeTypeDeclaration codeTypeDeclaration in codeCompileUnit.Namespaces[0].Types)
            {
                // Skips data types and any class whose first base type is not the SOAP client
                // base, so only the proxy class is changed.
                if (codeTypeDeclaration.BaseTypes == null || codeTypeDeclaration.BaseTypes.Count == 0 || codeTypeDeclaration.BaseTypes[0].BaseType != "System.Web.Services.Protocols.SoapHttpClientProtocol")
                    continue;

                // Fields and properties are filtered out. Constructors are excluded because
                // TraceExtensionAttribute is declared for methods only.
                foreach (CodeTypeMember codeTypeMember in codeTypeDeclaration.Members.Cast<CodeTypeMember>().Where(member => member is CodeMemberMethod && !(member is CodeConstructor)))
                {
                    // With no settings the attribute has no arguments, so the extension gets a
                    // null path and logs no files. C# resolves the name TraceExtension to
                    // TraceExtensionAttribute, the only attribute class of the two.
                    if (logSettings == null)
                        codeTypeMember.CustomAttributes.Add(new CodeAttributeDeclaration(typeof(TraceExtension).FullName));
                    else
                    {
                        // These named arguments must match property names of
                        // TraceExtensionAttribute, or the generated source fails to compile.
                        codeTypeMember.CustomAttributes.Add(new CodeAttributeDeclaration(typeof(TraceExtension).FullName, 
                            new CodeAttributeArgument("LogRequestMessage", new CodePrimitiveExpression(logSettings.LogRequests)), 
                            new CodeAttributeArgument("LogResponseMessage", new CodePrimitiveExpression(logSettings.LogResponses)), 
                            new CodeAttributeArgument("LogFilePath", new CodePrimitiveExpression(logSettings.LogFilePath))));
                    }
                }

                // Only Base64 authentication changes the proxy class. For Basic authentication,
                // WsWrapper sets credentials on the client instance instead.
                if (serviceDefinition.AuthenticationType == MaximoAuthenticationType.Base64)
                {
                    switch (serviceDefinition.AuthHeaderType)
                    {
                        case MaximoAuthHeaderType.Authorization:
                            codeTypeDeclaration.Members.Add(OverrideGetWebRequestMethodWithAuthorizationAuthHeader(serviceDefinition));
                            break;
                        // Any header type other than Authorization, including undefined values,
                        // falls back to the MAXAUTH header.
                        case MaximoAuthHeaderType.MAXAUTH:
                        default:
                            codeTypeDeclaration.Members.Add(OverrideGetWebRequestMethodWithMaxAuthHeader(serviceDefinition));
                            break;
                    }
                }
            }

            return codeCompileUnit;
        }

        /// <summary>
        /// Opens the WSDL address with WebClient and parses it. A null stream or a WebException
        /// becomes a NotSupportedException that names the address.
        /// </summary>
        private static ServiceDescription CreateServiceDescription(string serviceWsdl)
        {
            try
            {
                using (var wsdlStream = new WebClient().OpenRead(serviceWsdl))
                {
                    if (wsdlStream == null)
                        throw new NotSupportedException("Unable create service description from wsdl " + serviceWsdl);

                    return ServiceDescription.Read(wsdlStream);
                }
            }
            catch (WebException ex)
            {
                throw new NotSupportedException("Error reaching the WSDL at: " + serviceWsdl + Environment.NewLine + Environment.NewLine +
                    "WebException:" + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// Builds the part both overrides share: a protected override GetWebRequest(Uri) whose
        /// first statement casts the base request to HttpWebRequest. Callers must append the header
        /// line and the return statement.
        /// </summary>
        private static CodeMemberMethod OverrideGetWebRequestMethod()
        {
            return new CodeMemberMethod
            {
                Attributes = MemberAttributes.Family | MemberAttributes.Override,
                Name = "GetWebRequest",
                ReturnType = new CodeTypeReference(typeof(WebRequest)),
                Parameters = { new CodeParameterDeclarationExpression(typeof(Uri), "uri") },
                Statements = { new CodeSnippetExpression { Value = "HttpWebRequest request = (HttpWebRequest)base.GetWebRequest(uri);" } }
            };
        }

        private static CodeMemberMethod OverrideGetWebRequestMethodWithMaxAuthHeader(WsDefinition serviceDefinition)
        {
            // Example: user name user and password pass give user:pass, which encodes to
            // dXNlcjpwYXNz. That token is written as a literal into the generated source and sent
            // as the MAXAUTH header on every request.
            var serviceCredentialsXToken = Base64Encode(serviceDefinition.Credential.UserName + ":" + serviceDefinition.Credential.Password);
            var overrideGetWebRequestMethod = OverrideGetWebRequestMethod();
            overrideGetWebRequestMethod.Statements.Add(new CodeSnippetExpression { Value = string.Format("request.Headers.Add(\"MAXAUTH\", \"{0}\");", serviceCredentialsXToken) });
            overrideGetWebRequestMethod.Statements.Add(new CodeMethodReturnStatement(new CodeArgumentReferenceExpression("request")));
            return overrideGetWebRequestMethod;
        }

        private static CodeMemberMethod OverrideGetWebRequestMethodWithAuthorizationAuthHeader(WsDefinition serviceDefinition)
        {
            // Builds the same token as the MAXAUTH variant but sends it as the standard HTTP Basic
            // header, e.g. Authorization: Basic dXNlcjpwYXNz for user:pass.
            var serviceCredentialsXToken = Base64Encode(serviceDefinition.Credential.UserName + ":" + serviceDefinition.Credential.Password);
            var overrideGetWebRequestMethod = OverrideGetWebRequestMethod();
            overrideGetWebRequestMethod.Statements.Add(new CodeSnippetExpression { Value = string.Format("request.Headers.Add(\"Authorization\", \"Basic {0}\");", serviceCredentialsXToken) });
            overrideGetWebRequestMethod.Statements.Add(new CodeMethodReturnStatement(new CodeArgumentReferenceExpression("request")));
            return overrideGetWebRequestMethod;
        }

        /// <summary>
        /// The text is encoded as UTF-8 bytes before Base64, so non-ASCII characters in credentials
        /// become multi-byte sequences.
        /// </summary>
        private static string Base64Encode(string plainText)
        {
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            return Convert.ToBase64String(plainTextBytes);
        }
    }
}
