/*
 * Records which Maximo service and method a task calls, and serializes them as XML. Two method
 * references are kept: the one read from XML (storedServiceMethod) and the one in use
 * (serviceMethod). Setting ServiceMethod sets both. LoadWsServiceAndUpdateMethod replaces only the
 * one in use with the method from the live service, and copies the stored input values and
 * response columns onto it.
 */
using ElbeRix.Flow.WsRuntime;
using ElbeRix.Framework.Diagnostic;
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Connector.MaximoGeneric
{
    public class MaximoGenericTaskConfig : XmlSerializableTaskConfig
    {
        private const string XmlTagServiceName = "ServiceName";

        public string ServiceName { get; set; }
        private WsMethod serviceMethod;
        /// <summary>
        /// Keeps the method as read from XML, so its values can be copied again after serviceMethod
        /// has been replaced.
        /// </summary>
        private WsMethod storedServiceMethod;

        public WsMethod ServiceMethod
        {
            get => serviceMethod;
            set
            {
                serviceMethod = value;
                storedServiceMethod = value;
            }
        }

        public bool IsEmpty => string.IsNullOrEmpty(ServiceName) || ServiceMethod == null;

        protected sealed override void ReadXElementImpl(XElement element)
        {
            // Parses into a separate instance and copies its values, going through the
            // ServiceMethod setter so that both references are set.
            var parsed = element.ReadFromXElement<MaximoGenericTaskConfig>();

            ServiceMethod = parsed.ServiceMethod;
            ServiceName = parsed.ServiceName;
        }

        public WsWrapper LoadWsServiceAndUpdateMethod(MaximoGenericWrapper maximoWrapper, ILoggingConfiguration logSettings = null)
        {
            var resultWsWrapper = maximoWrapper.GetWsWrapper(ServiceName, logSettings);

            // Matches on the exact, case-sensitive method name and takes the first match.
            var resultWsMethod = resultWsWrapper.GetWsMethods().FirstOrDefault(p => p.Name == ServiceMethod.Name);

            if (resultWsMethod == null)
            {
                throw new NotSupportedException($"Unable to find method {ServiceMethod.Name} in service {ServiceName}");
            }

            // Only the method's structure comes from the server. The saved input values and both
            // response column lists are carried over from the stored method.
            resultWsMethod.Input.WriteValues(storedServiceMethod.ClassValues);
            resultWsMethod.UserResponseColumns = storedServiceMethod.UserResponseColumns;
            resultWsMethod.ServiceResponseColumns = storedServiceMethod.ServiceResponseColumns;

            // Only serviceMethod changes. storedServiceMethod still holds the XML version, so each
            // later load starts again from the saved values.
            serviceMethod = resultWsMethod;

            return resultWsWrapper;
        }

        public override XmlSchema GetSchema() => null;

        public override void ReadXml(XmlReader reader)
        {
            // Expects the ServiceName element followed by the method element, which is the order
            // WriteXml produces.
            reader.ReadXmlElement(GetType().Name, () =>
            {
                ServiceName = reader.ReadElementString(XmlTagServiceName);
                ServiceMethod = XmlSerializableEx.DeserializeElement<WsMethod>(reader);
            });
        }

        public override void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString(XmlTagServiceName, ServiceName);
            writer.SerializeElement(ServiceMethod);
        }
    }
}
