/*
 * Builds a live SOAP client from a WsDefinition and invokes its operations by name. The
 * constructor runs a fixed sequence: download and parse the WSDL, let WsdlReader extract methods
 * and element types, compile the proxy source from RuntimeCompilator, create the proxy, then
 * attach a response translator to each method that returns a value. InvokeMethod logs the
 * configuration and calls the proxy method by reflection with arguments the WsMethod builds. It
 * returns the constant Ok for a void result or the DataTable from the method's translator.
 */
using System.Collections.Generic;
using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using ElbeRix.Flow.WsRuntime.WsdlRead;
using ElbeRix.Flow.WsRuntime.WsElements;
using ElbeRix.Framework.Diagnostic;

namespace ElbeRix.Flow.WsRuntime
{
    public class WsWrapper
    {
        /// <summary>
        /// Returned by InvokeMethod instead of a table when the proxy method has no return type and
        /// produced null.
        /// </summary>
        public const string METHOD_NO_RETURN_VALUE = "Ok";
        private SoapHttpClientProtocol wsClient;
        private WsDefinition ServiceDefinition { get; set; }
        private readonly WsdlReader wsdlReader = new WsdlReader();
        private ServiceDescription serviceDescription;

        /// <summary>
        /// The order matters: ReadWsdl needs serviceDescription, CreateWsClient needs ServiceName
        /// from the reader, and CreateResponseTranslators needs both the client and the reader's
        /// methods.
        /// </summary>
        public WsWrapper(WsDefinition wsDefinition, ILoggingConfiguration logSettings = null)
        {
            ServiceDefinition = wsDefinition;
            CreateServiceDescription();
            wsdlReader.ReadWsdl(serviceDescription);
            CreateWsClient(logSettings);
            CreateResponseTranslators();
        }

        /// <summary>
        /// Returns copies, so callers can change inputs without touching the reader's methods; the
        /// copies keep their translators.
        /// </summary>
        public List<WsMethod> GetWsMethods()
        {
            var methods = new List<WsMethod>();
            wsdlReader.WsMethods.ForEach(p => methods.Add(p.Copy()));
            return methods;
        }

        /// <summary>
        /// Invoke user web service method
        /// </summary>
        public object InvokeMethod(WsMethod wsMethod, TimeMeasurement timeMeasurement)
        {
            LogServiceDefinitionInfo(timeMeasurement);

            var methodInfo = wsClient.GetType().GetMethod(wsMethod.Name);

            var invokeResult = InvokeMethodInfo(wsMethod, methodInfo, timeMeasurement);
            // Both conditions are needed: a method that has a return type but returns null still
            // goes to TranslateResult.
            if (invokeResult == null && methodInfo.GetReturnType() == null)
            {
                return METHOD_NO_RETURN_VALUE;
            }

            return wsMethod.TranslateResult(invokeResult);
        }

        /// <summary>
        /// Unwraps the reflection wrapper so callers see the exception the proxy call raised, after
        /// it is logged under the spawned time measurement.
        /// </summary>
        private object InvokeMethodInfo(WsMethod wsMethod, MethodInfo methodInfo, TimeMeasurement timeMeasurement)
        {
            using (var tm = timeMeasurement.Spawn("WsWrapper.InvokeMethodInfo"))
            {
                try
                {
                    return methodInfo.Invoke(wsClient, wsMethod.GetArgs(methodInfo));
                }
                catch (TargetInvocationException ex)
                {
                    var exceptionToThrow = ex.InnerException ?? ex;
                    tm.LogContextError("WsWrapper InvokeMethodInfo exception", exceptionToThrow);
                    throw exceptionToThrow;
                }
            }
        }

        /// <summary>
        /// Construction fails if any method from the WSDL has no proxy method of the same name.
        /// Methods without a return type are skipped and get no translator.
        /// </summary>
        private void CreateResponseTranslators()
        {
            wsdlReader.WsMethods.ForEach(p =>
            {
                var methodInfo = wsClient.GetType().GetMethod(p.Name);

                if (methodInfo == null)
                    throw new NotSupportedException(string.Format("Unable to find method {0}", p.Name));

                if (methodInfo.GetReturnType() == null)
                    return;

                p.CreateResponseTranslator(methodInfo.GetReturnType(), GetOutputClass(methodInfo.GetReturnType()));
            });
        }

        /// <summary>
        /// Matches the return type, reduced by GetSimpleType, to a WSDL element by name. Only a
        /// WsClass is accepted; a WsType or no match throws.
        /// </summary>
        private WsClass GetOutputClass(Type type)
        {
            var wsElement = wsdlReader.WsElements.FirstOrDefault(p => p.Name == type.GetSimpleType().Name);

            if (wsElement is WsType)
                throw new NotSupportedException("WsMethod invoke result as WsType not supported");

            if (wsElement is WsClass)
                return wsElement as WsClass;

            throw new NotSupportedException("WsMethod invoke result must be WsClass");
        }
        
        /// <summary>
        /// The WSDL is read here for WsdlReader and read again by RuntimeCompilator when it
        /// generates the proxy.
        /// </summary>
        private void CreateServiceDescription()
        {
            try
            {
                using(var wsdlStream = new WebClient().OpenRead(ServiceDefinition.Wsdl))
                {
                    if (wsdlStream == null)
                        throw new NotSupportedException("Unable create service description from wsdl " + ServiceDefinition.Wsdl);

                    serviceDescription = ServiceDescription.Read(wsdlStream);
                }
            }  
            catch(WebException ex)
            {
                throw new NotSupportedException("Error reaching the WSDL at: " + ServiceDefinition.Wsdl + Environment.NewLine + Environment.NewLine +
                    "WebException:"+Environment.NewLine+ex.Message);
            }
        }

        private void CreateWsClient(ILoggingConfiguration logSettings = null)
        {
            // Reports only the first entry that is not a warning; HasErrors guarantees one exists,
            // so First does not throw.
            var compilerResults = CompileWsAssembly(RuntimeCompilator.CreateAssemblySourceCode(ServiceDefinition, logSettings));
            if (compilerResults.Errors.HasErrors)
                throw new NotSupportedException("Compile Error Occurred calling webservice. Error text:" + Environment.NewLine + compilerResults.Errors.Cast<CompilerError>().First(e => !e.IsWarning).ErrorText);
            
            // The generated types have no namespace, so the bare service name from the WSDL is the
            // full type name.
            var wsObject = compilerResults.CompiledAssembly.CreateInstance(wsdlReader.ServiceName);
            wsClient = wsObject as SoapHttpClientProtocol;
            if (wsClient == null)
                throw new NotSupportedException("Can not create service " + wsdlReader.ServiceName);

            wsClient.Url = wsClient.Url.Replace("localhost", ServiceDefinition.ServerName);

            //BASIC
            if(ServiceDefinition.AuthenticationType == MaximoAuthenticationType.Basic)
                wsClient.Credentials = ServiceDefinition.Credential;

            //Base64 protocol sets basic authentication in runtime code
        }

        /// <summary>
        /// The references cover the namespaces the generated proxy uses, plus this assembly so that
        /// the TraceExtension attribute resolves.
        /// </summary>
        private static CompilerResults CompileWsAssembly(string assemblySourceCode)
        {
            string[] references =
            {
                "System.dll", 
                "System.Web.Services.dll", 
                "System.Web.dll", 
                "System.Xml.dll",
                "System.Data.dll", 
                //other assembly containing TraceExtensionAttribut
                typeof(TraceExtension).Assembly.Location
            };

            var compilerParameters = new CompilerParameters(references);
            return RuntimeCompilator.CodeProvider.CompileAssemblyFromSource(compilerParameters, assemblySourceCode);
        }

        /// <summary>
        /// Credential must be set, since its user name is read. The password is always logged as
        /// asterisks.
        /// </summary>
        private void LogServiceDefinitionInfo(TimeMeasurement timeMeasurement)
        {
            string info = string.Format("Maximo web service configuration info: {0}" +
                "ServerName: {1}{0}" +
                "Wsdl: {2}{0}" +
                "AuthenticationType: {3}{0}" +
                "AuthHeaderType: {4}{0}" +
                "UserName: {5}{0}" +
                "Password: {6}{0}" +
                "SoapVersion: {7}",
                Environment.NewLine,
                ServiceDefinition.ServerName,
                ServiceDefinition.Wsdl, 
                ServiceDefinition.AuthenticationType,
                ServiceDefinition.AuthHeaderType,
                ServiceDefinition.Credential.UserName,
                "******",
                ServiceDefinition.SoapVersion);

            timeMeasurement.LogContextInfo(info);
        }
    }
}
