/*
 * Describes one callable service operation: its name, its input values as a WsClass and as a
 * serialized string, and its response columns. WsWrapper attaches a response translator built from
 * the proxy method's return type. It then builds call arguments with GetArgs and turns the
 * returned object into a DataTable with TranslateResult. The name, input values and both column
 * lists round-trip through IXmlSerializable.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Data;
using ElbeRix.Flow.WsRuntime.WsElementOperation;
using ElbeRix.Flow.WsRuntime.WsElements;

namespace ElbeRix.Flow.WsRuntime
{
    public class WsMethod : IXmlSerializable
    {
        #region XML TAGS

        private const string XML_TAG_NAME = "Name";
        private const string XML_TAG_CLASS_VALUES = "ClassValues";
        private const string XML_TAG_USER_RESPONSE = "UserResponseColumns";
        private const string XML_TAG_SERVICE_RESPONSE = "ServiceResponseColumns";

        #endregion

        /// <summary>
        /// Method name. 
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Input paramters of call.
        /// </summary>
        public WsClass Input { get; set; }

        /// <summary>
        /// Input paramters of call.
        /// </summary>
        public string ClassValues { get; set; }

        /// <summary>
        /// Input paramter values.
        /// </summary>
        public IEnumerable<string> ScriptValues { get { return ClassValuesTranslator.ReadScriptValues(ClassValues); } }

        public List<WsResponseColumn> UserResponseColumns { get; set; }
        public List<string> ServiceResponseColumns { get; set; }

        /// <summary>
        /// User-defined columns win when any exist; otherwise the columns the translator derived
        /// from the response type are used.
        /// </summary>
        public List<string> ResponseColumns
        {
            get
            {
                return UserResponseColumns.Count != 0 
                    ? UserResponseColumns.Select(p => p.UserColumnName).ToList() 
                    : ServiceResponseColumns;
            }
        }

        private ClassToResponseTranslator ResponseTranslator { get; set; }

        public WsMethod()
        {
            UserResponseColumns = new List<WsResponseColumn>();
            ServiceResponseColumns = new List<string>();
        }

        /// <summary>
        /// Input is copied through WsClass.Copy, while the translator and the
        /// ServiceResponseColumns list are shared with the source. UserResponseColumns starts as
        /// the new empty list from the constructor.
        /// </summary>
        public WsMethod Copy()
        {
            return new WsMethod
            {
                Name = Name,
                Input = (WsClass)Input.Copy(),
                ClassValues = ClassValues,
                ResponseTranslator = ResponseTranslator,
                ServiceResponseColumns = ServiceResponseColumns
            };
        }

        /// <summary>
        /// Must run before TranslateResult. It also replaces ServiceResponseColumns with the
        /// columns read from the response type.
        /// </summary>
        public void CreateResponseTranslator(Type responseType, WsClass responseWsClass)
        {
            ResponseTranslator = new ClassToResponseTranslator(responseType, responseWsClass);
            ServiceResponseColumns = ResponseTranslator.GetServiceResponseColumns();
        }

        /// <summary>
        /// Translate result.
        /// </summary>
        internal DataTable TranslateResult(object result)
        {
            // A method whose translator was never created, such as one without a return type,
            // fails here.
            if (ResponseTranslator == null)
            {
                throw new System.MemberAccessException("Response Translator not set");
            }

            return ResponseTranslator.ReadResult(result, UserResponseColumns);
        }

        /// <summary>
        /// Builds one argument per parameter of the proxy method, in declaration order, each from
        /// Input by parameter type and name.
        /// </summary>
        public object[] GetArgs(MethodInfo methodInfo)
        {
            var args = methodInfo
                .GetParameters()
                .Select(inputInfo => ClassToObjectTranslator.CreateObject(inputInfo.ParameterType, inputInfo.Name, Input))
                .ToArray();
            return args;
        }

        public override string ToString()
        {
            return Name;
        }

        #region IXmlSerializable Members
        public XmlSchema GetSchema()
        {
            return null;
        }

        /// <summary>
        /// Reads the elements in exactly the order WriteXml writes them, since ReadElementString
        /// needs that sequence. Only ClassValues is restored here; Input is not set.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            XmlSerializerEx.ReadXmlElement(reader, GetType().Name, () =>
            {
                Name = reader.ReadElementString(XML_TAG_NAME);
                ClassValues = reader.ReadElementString(XML_TAG_CLASS_VALUES);
                XmlSerializableEx.ReadXml(UserResponseColumns, reader, XML_TAG_USER_RESPONSE);
                XmlSerializableEx.ReadXml(ServiceResponseColumns, reader, XML_TAG_SERVICE_RESPONSE);
            });
        }

        public void WriteXml(XmlWriter writer)
        {
            // ClassValues is refreshed from Input before writing, so Input must be set, and the
            // stored string reflects its current values.
            ClassValues = Input.ReadValues();
            writer.WriteElementString(XML_TAG_NAME, Name);
            writer.WriteElementString(XML_TAG_CLASS_VALUES, ClassValues);
            XmlSerializableEx.WriteXml(UserResponseColumns, writer, XML_TAG_USER_RESPONSE);
            XmlSerializableEx.WriteXml(ServiceResponseColumns, writer, XML_TAG_SERVICE_RESPONSE);
        }
        #endregion
    }
}
