using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    ///     Represents a Maximo Query operation. Can have input parameters add using the MaximoTransaction
    ///     class and their respective operators.
    /// </summary>
    public class MaximoQueryOperation : MaximoOperation
    {
        internal MaximoQueryOperation(XElement operation, MaximoObjectServiceReader reader, string serviceType)
        {
            //initiate the respective Operation element, the object strucuter reader and the operation name.
            Operation = operation;
            Reader = reader;
            Name = operation.Attribute("name").Value;

            ServiceNameKey = Reader.ServiceNameKey;
            ServiceKey = Reader.ServiceKey;

            ServiceType = serviceType;

            // The parameter list must be filled before SetUniqueKeyIdentifiers reads it.
            SetOperationParameters();
            SetDefaultAttributes();
            SetUniqueKeyIdentifiers();

            // The input list starts empty, and each AddInput call appends to it.
            inputList = new List<MaximoParameter>();
            Inputs = inputList;
        }

        /// <summary>
        ///     Bool if the operation returns a single result.
        /// </summary>
        public bool UniqueResult { get; set; }

        /// <summary>
        ///     The maximum results returned from the operation. Default is 15. Materials and some other operations
        ///     have a max of 50.
        /// </summary>
        public uint MaxItems { get; set; }

        /// <summary>
        ///     The result set start.
        /// </summary>
        public int RsStart { get; set; }

        /// <summary>
        ///     The attribute the query is ordered by.
        /// </summary>
        public string OrderBy { get; set; }

        /// <summary>
        ///     A bool if the inputs are seperated by ORs instead of ANDs.
        /// </summary>
        public bool OperandMode { get; set; }

        /// <summary>
        ///     The Where statement that is inserted as a string. Can be deducted from the inputs.
        /// </summary>
        public string Where { get; set; }

        /// <summary>
        ///     Returns the respective parameter to the given name.
        /// </summary>
        /// <param name="parameterName">The parameter name.</param>
        public override MaximoParameter GetParameter(string parameterName)
        {
            // Each call creates a new parameter object, so values set on an earlier call are not
            // kept.
            if (parameterElementList.FirstOrDefault(p => p.Attribute("name").Value == parameterName) != null)
                return CreateParameter(
                    parameterElementList.First(p => p.Attribute("name").Value == parameterName)
                );
            throw new ArgumentException("No such parameter found", nameof(parameterName));
        }

        //Creates a list of parameters based on the xml information of the operation.
        protected override MaximoParameter CreateParameter(XElement parameterElement)
        {
            MaximoParameter parameter;

            // An element without a type attribute holds nested elements and becomes a compound
            // parameter.
            if (parameterElement.Attribute("type") == null)
                parameter = new MaximoCompoundParameter(parameterElement, Reader);
            else if (parameterElement.Attribute("type").Value.Contains("MXBoolean"))
                parameter = new MaximoBooleanQueryParameter(parameterElement);
            else if (parameterElement.Attribute("type").Value.Contains("MXDateTime"))
                parameter = new MaximoDateTimeQueryParameter(parameterElement);
            else
                parameter = new MaximoStringQueryParameter(parameterElement);

            return parameter;
        }

        //Reads the input parameters of the operation.
        protected override void SetOperationParameters()
        {
            parameterElementList = new List<XElement>();
            // Parameters come from the last query-type element, the same element the reader takes
            // as the service key.
            foreach (var element in Reader.GetXsdElements(Reader.GetQueryType().Last()))
                parameterElementList.Add(element);
        }

        /// <summary>
        ///     Adds an input with a basic '=' operator.
        /// </summary>
        public override void AddInput(string parameterName, object value)
        {
            var parameter = GetParameter(parameterName);

            if (parameter is MaximoValueQueryParameter)
            {
                (parameter as MaximoValueQueryParameter).ValueAsObject = value;
                // Adding the same name twice gives two separate inputs, and both are sent.
                inputList.Add(parameter);
                Inputs = inputList;
            }
            else
            {
                throw new ArgumentException("Parameter cannot have a value", nameof(parameterName));
            }
        }

        /// <summary>
        ///     Adds an input with a respective '=','!=','in','not in',... operator.
        /// </summary>
        /// <param name="parameterName">The parameter name.</param>
        /// <param name="value">The value.</param>
        /// <param name="op">the operator.</param>
        public void AddInput(string parameterName, object value, MaximoParameterOperator op)
        {
            var parameter = GetParameter(parameterName);
            if (parameter is MaximoValueQueryParameter)
            {
                (parameter as MaximoValueQueryParameter).ValueAsObject = value;
                (parameter as MaximoValueQueryParameter).Operator = op;
                inputList.Add(parameter);
                Inputs = inputList;
            }
            else
            {
                throw new ArgumentException("Parameter cannot have a value", nameof(parameterName));
            }
        }

        /// <summary>
        ///     Adds a paramter as input.
        /// </summary>
        /// <param name="parameter">The maximo parameter.</param>
        public override void AddInput(MaximoParameter parameter)
        {
            // The parameter is added without any check, so it must already hold its value.
            inputList.Add(parameter);
            Inputs = inputList;
        }
    }
}
