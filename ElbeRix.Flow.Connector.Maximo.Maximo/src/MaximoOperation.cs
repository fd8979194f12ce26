using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     The basis class for all service operations.
    /// </summary>
    public abstract class MaximoOperation
    {
        /// <summary>
        /// This is the XML schema namespace used to read annotations on parameter elements.
        /// </summary>
        private readonly XNamespace xsd = "http://www.w3.org/2001/XMLSchema";

        /// <summary>
        /// Holds the parameters chosen as inputs; Inputs is set to this same list.
        /// </summary>
        protected List<MaximoParameter> inputList;
        /// <summary>
        /// These are the schema elements for every possible parameter, filled in by
        /// SetOperationParameters.
        /// </summary>
        protected List<XElement> parameterElementList;

        /// <summary>
        ///     Returns the parameter named with the parameter name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        public abstract MaximoParameter GetParameter(string parameterName);

        //Create a parameter from its XDocument representation.
        protected abstract MaximoParameter CreateParameter(XElement parameterElement);

        //Create a List of parameters based on the XDocument representation of the Query Type.
        protected abstract void SetOperationParameters();

        /// <summary>
        ///     Adds a input based on the parameters name.
        /// </summary>
        /// <param name="parameterName">The name of the parameter.</param>
        /// <param name="value">The value for the parameter.</param>
        public abstract void AddInput(string parameterName, object value);

        /// <summary>
        ///     Adds a parameter as input for the service operation.
        /// </summary>
        /// <param name="parameterName">The name of the parameter</param>
        public abstract void AddInput(MaximoParameter parameterName);


        //The webservice operation
        protected XElement Operation { get; set; }

        protected MaximoObjectServiceReader Reader { get; set; }

        /// <summary>
        ///     The Key Name of the service.
        /// </summary>
        public string ServiceKey { get; protected set; }

        /// <summary>
        ///     The main service name.
        /// </summary>
        public string ServiceNameKey { get; protected set; }

        /// <summary>
        ///     The type of Maximo service (Enterprise/Object Structure Service)
        /// </summary>
        public string ServiceType { get; protected set; }

        /// <summary>
        ///     The operation name.
        /// </summary>
        public string Name { get; internal set; }

        /// <summary>
        ///     The operation name without service name.
        /// </summary>
        public string ShortName => Name.Substring(0, Name.Length - ServiceNameKey.Length);

        /// <summary>
        ///     The base language. Derived from the main service.
        /// </summary>
        public string BaseLanguage { get; set; }

        /// <summary>
        ///     The translation language. Derived from the main service.
        /// </summary>
        public string TransLanguage { get; set; }

        /// <summary>
        ///     The messageID. Derived from the main service.
        /// </summary>
        public string MessageID { get; set; }

        /// <summary>
        ///     The Maximo version. Derived from the main service.
        /// </summary>
        public string MaximoVersion { get; set; }

        /// <summary>
        ///     Lists the names of all possible parameters.
        /// </summary>
        public IEnumerable<string> ParameterNames => parameterElementList.Select(el => el.Attribute("name").Value);

        /// <summary>
        ///     Names of all parameters used as inputs for the service.
        /// </summary>
        public IEnumerable<MaximoParameter> Inputs { get; protected set; }

        /// <summary>
        ///     Names all parameters used as unique keys for the service.
        /// </summary>
        public IEnumerable<XElement> UniqueKeys { get; protected set; }

        //Sets the unique Keys with the xml inforamation.
        protected void SetUniqueKeyIdentifiers()
        {
            var uniqueKeys = new List<XElement>();

            // An element counts as a unique key only when its annotation documentation text is
            // exactly "Unique Key Component".
            foreach (var element in parameterElementList)
                if (element.Element(xsd + "annotation") != null &&
                    element.Element(xsd + "annotation").Element(xsd + "documentation") != null &&
                    element.Element(xsd + "annotation").Element(xsd + "documentation").Value == "Unique Key Component"
                )
                    uniqueKeys.Add(element);

            UniqueKeys = uniqueKeys;
        }

        //Sets the default values based on their initiation values.
        protected void SetDefaultAttributes()
        {
            // These defaults are written as attributes on every request envelope.
            BaseLanguage = "EN";
            TransLanguage = "EN";
            MessageID = "";
            MaximoVersion = "";
        }

        /// <summary>
        ///     Creates a SOAP Envelope for the current operation.
        /// </summary>
        public XDocument CreateSOAPEnvelope()
        {
            // The envelope is built from the current inputs and settings each time this is called.
            var envelope = new MaximoSOAPEnvelopeObjectOperationCreator(this, ServiceNameKey, ServiceKey);

            return envelope.SoapDoc;
        }
        
        /// <summary>
        ///     Saves all current inputes in an XML file suitable for importing in Maximo.
        /// </summary>
        public XDocument SaveInput()
        {
            var save = new MaximoXMLInputSaver(this);

            return save.Output;
        }

        /// <summary>
        ///     Overriden toString method, returns the operation name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
