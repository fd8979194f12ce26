/*
 * Writes the SOAP request for one object-structure or enterprise operation into the base envelope.
 * The constructor stores the operation and key, then builds a request element named after the
 * operation with header attributes. Inside it goes either a Query element carrying WHERE, paging
 * options and inputs, or a Set element carrying inputs and an optional action. Inputs are written
 * recursively under an element named after the service key, so compound parameters become nested
 * elements.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    class MaximoSOAPEnvelopeObjectOperationCreator : MaximoSOAPEnvelopeCreator
    {
        readonly string serviceKey;
        readonly MaximoOperation operation;
        public string Operation => operation.Name;

        /// <summary>
        /// The base constructor has already built the empty envelope; both fields must be set
        /// before AddOperationRequest reads them.
        /// </summary>
        internal MaximoSOAPEnvelopeObjectOperationCreator(MaximoOperation operation, string serviceName, string serviceKey) : base(serviceName)
        {
            this.operation = operation;
            this.serviceKey = serviceKey;

            AddOperationRequest();
        }

        protected override void AddStandardAttributes(XElement requestElement)
        {
            // Local time with offset and no fractional seconds, unlike date query values.
            requestElement.Add(
                new XAttribute("creationDateTime", DateTime.Now.ToString("yyyy-MM-ddTHH\\:mm\\:sszzz")));

            requestElement.Add(new XAttribute("baseLanguage", operation.BaseLanguage));
            requestElement.Add(new XAttribute("transLanguage", operation.TransLanguage));
            requestElement.Add(new XAttribute("messageID", operation.MessageID));
            requestElement.Add(new XAttribute("maximoVersion", operation.MaximoVersion));


        }

        void AddOperationRequest()
        {
            var requestElement = new XElement(maximo + operation.Name);

            AddStandardAttributes(requestElement);

            body.Add(requestElement);

            var inputs = operation.Inputs;

            var mainElement = new XElement(maximo + serviceKey);

            // Any operation that is not a query must be a MaximoDatabaseOperation, since the else
            // branch reads its Action through that type.
            if (operation is MaximoQueryOperation)
            {
                var queryElement = new XElement(maximo + ServiceName + "Query");
                // A null Where leaves the WHERE element empty rather than omitting it.
                var whereElement = new XElement(maximo + "WHERE", (operation as MaximoQueryOperation).Where);
                queryElement.Add(whereElement);

                AddQueryOperationAttributes(requestElement, queryElement);
                queryElement.Add(AddElements(inputs, mainElement));
                requestElement.Add(queryElement);
            }
            else
            {
                var setElement = new XElement(maximo + ServiceName + "Set");
                if ((operation as MaximoDatabaseOperation).Action != MaximoProcessingAction.None)
                {
                    // The attribute holds the enum member's name.
                    mainElement.Add(new XAttribute("action", (operation as MaximoDatabaseOperation).Action));
                }

                setElement.Add(AddElements(inputs, mainElement));
                requestElement.Add(setElement);

            }


        }

        /// <summary>
        /// Writes only non-default options: uniqueResult=1, maxItems above zero and a nonzero
        /// rsStart go on the request element, while orderby and operandMode=OR go on the Query
        /// element.
        /// </summary>
        void AddQueryOperationAttributes(XElement requestElement, XElement queryElement)
        {
            if ((operation as MaximoQueryOperation).UniqueResult) requestElement.Add(new XAttribute("uniqueResult", "1"));
            if ((operation as MaximoQueryOperation).MaxItems > 0)
                requestElement.Add(new XAttribute("maxItems", (operation as MaximoQueryOperation).MaxItems));
            if ((operation as MaximoQueryOperation).RsStart != 0)
                requestElement.Add(new XAttribute("rsStart", (operation as MaximoQueryOperation).RsStart));
            if ((operation as MaximoQueryOperation).OrderBy != null)
                queryElement.Add(new XAttribute("orderby", (operation as MaximoQueryOperation).OrderBy));
            if ((operation as MaximoQueryOperation).OperandMode) queryElement.Add(new XAttribute("operandMode", "OR"));
        }


        /// <summary>
        /// Fills mainElement and returns it so callers can add it in one call. A compound parameter
        /// gets its own element, filled recursively with its Inputs and optional action. Every
        /// other input must be a MaximoValueParameter; its value's text is written with null as
        /// empty and True/False as 1/0.
        /// </summary>
        private XElement AddElements(System.Collections.Generic.IEnumerable<MaximoParameter> inputs,
            XElement mainElement)
        {
            foreach (var parameter in inputs)
            {
                var element = new XElement(maximo + parameter.Name);

                if (parameter is MaximoCompoundParameter)
                {
                    if ((parameter as MaximoCompoundParameter).Action != MaximoProcessingAction.None)
                        element.Add(new XAttribute("action", (parameter as MaximoCompoundParameter).Action));

                    mainElement.Add(AddElements((parameter as MaximoCompoundParameter).Inputs, element));
                }
                else
                {
                    AddParameterAttributes(element, parameter);
                    element.Value =
                        ((MaximoValueParameter)parameter)
                        .ValueAsObject?.ToString() ?? "";

                    if (element.Value == "True") element.Value = "1";
                    else if (element.Value == "False") element.Value = "0";
                    mainElement.Add(element);
                }
            }

            return mainElement;
        }


        /// <summary>
        /// Writes OperatorValue as the attribute text rather than the enum member name.
        /// </summary>
        void AddParameterAttributes(XElement parameterElement, MaximoParameter parameter)
        {
            // Only query value parameters with an operator other than Default get an operator
            // attribute.
            if (parameter is MaximoValueQueryParameter &&
                (parameter as MaximoValueQueryParameter).Operator != MaximoParameterOperator.Default)
                parameterElement.Add(new XAttribute("operator",
                    (parameter as MaximoValueQueryParameter).OperatorValue));
        }
    }
}
