/*
 * Models a Maximo operation whose parameters are the elements of the service's main type, as
 * returned by the reader. The constructor copies service keys from the reader, loads the parameter
 * schema elements, then calls SetDefaultAttributes and SetUniqueKeyIdentifiers before starting an
 * empty input list. GetParameter builds a typed parameter from a schema element, with nested
 * compounds resolved against the last query type. AddInput keeps one value per named value
 * parameter while letting compound parameters repeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    /// Maximo database operation class
    /// </summary>
    public class MaximoDatabaseOperation : MaximoOperation
    {
        //Constructor
        internal MaximoDatabaseOperation(XElement operation, MaximoObjectServiceReader reader, string serviceType)
        {
            Operation = operation;
            Reader = reader;
            Name = operation.Attribute("name").Value;
            ServiceNameKey = Reader.ServiceNameKey;
            ServiceKey = Reader.ServiceKey;
            ServiceType = serviceType;
            Action = MaximoProcessingAction.None;

            // These setup calls run before Inputs is assigned, so no input list exists while they
            // execute.
            SetOperationParameters();
            SetDefaultAttributes();
            SetUniqueKeyIdentifiers();
            inputList = new List<MaximoParameter>();
            Inputs = inputList;
        }

        /// <summary>
        /// Action to perform using this database operation.
        /// </summary>
        public MaximoProcessingAction Action { get; set; }

        /// <summary>
        /// Returns a specified parameter
        /// </summary>
        /// <param name="parameterName">Name of the parameter</param>
        /// <returns><see cref="MaximoParameter"/></returns>
        public override MaximoParameter GetParameter(string parameterName)
        {
            // Matches on the name attribute; duplicates resolve to the first element, an unknown
            // name throws ArgumentException, and a new parameter object is built on each call.
            if (parameterElementList.FirstOrDefault(p => p.Attribute("name").Value == parameterName) != null)
            {
                return CreateParameter(parameterElementList.First(p => p.Attribute("name").Value == parameterName));
            }
            else
            {
                throw new System.ArgumentException("No such parameter found", "parameterName");
            }
        }

        /// <summary>
        /// Creates a parameter
        /// </summary>
        /// <param name="parameterElement">Parameter element</param>
        /// <returns><see cref="MaximoParameter"/></returns>
        protected override MaximoParameter CreateParameter(XElement parameterElement)
        {
            MaximoParameter maximoParameter;
            // A type containing the parameter's own name plus "Type" marks a compound. For name
            // ASSET and type "ASSETType", the element is swapped for the matching child of the
            // last query type before wrapping. Otherwise MXBoolean or MXDateTime in the type
            // selects those classes, and anything else becomes a string parameter.
            if (parameterElement.Attribute("type").Value.Contains(parameterElement.Attribute("name").Value + "Type"))
            {
                maximoParameter = new MaximoCompoundParameter(CreateCompound(parameterElement),Reader);
            }
            else if (parameterElement.Attribute("type").Value.Contains("MXBoolean"))
            {
                maximoParameter = new MaximoBooleanParameter(parameterElement);
            }
            else if (parameterElement.Attribute("type").Value.Contains("MXDateTime"))
            {
                maximoParameter = new MaximoDateTimeParameter(parameterElement);
            }
            else
            {
                maximoParameter = new MaximoStringParameter(parameterElement);
            }
            return maximoParameter;
        }

        /// <summary>
        /// Sets the database operation parameters
        /// </summary>
        protected override void SetOperationParameters()
        {
            // The list is rebuilt from Reader.GetMainType on each call, so earlier entries are
            // discarded.
            parameterElementList = new List<XElement>();

            var elementList = Reader.GetMainType();
            foreach (var element in elementList)
            {
                parameterElementList.Add(element);
            }
        }

        /// <summary>
        /// Adds an input (parameter value) to the database operation
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        public override void AddInput(string parameterName, object value)
        {
            // The first value for a name creates and stores the parameter, and later values
            // overwrite the stored object's value; a compound parameter throws ArgumentException
            // because it cannot carry a value.
            if (Inputs.FirstOrDefault(param => param.Name == parameterName) == null)
            {
                MaximoParameter parameter = GetParameter(parameterName); //Gets a parameter
                if (parameter is MaximoValueParameter)
                {
                    (parameter as MaximoValueParameter).ValueAsObject = value;
                    inputList.Add(parameter);
                    Inputs = inputList;
                }
                else
                {
                    throw new System.ArgumentException("Parameter cannot have a value", "parameterName");
                }
            }
            else
            {
                MaximoParameter parameter = Inputs.FirstOrDefault(param => param.Name == parameterName);
                if (parameter is MaximoValueParameter)
                {
                    (parameter as MaximoValueParameter).ValueAsObject = value;
                }
                else
                {
                    throw new System.ArgumentException("Parameter cannot have a value", "parameterName");
                }
            }
        }

        /// <summary>
        /// Adds an input (parameter) to the database operation
        /// </summary>
        /// <param name="parameter"></param>
        public override void AddInput(MaximoParameter parameter)
        {
            // Compound parameters are always appended, so several with one name may coexist; any
            // other parameter replaces the entry with the same name, which then sits at the end of
            // the list.
            if (parameter is MaximoCompoundParameter || Inputs.FirstOrDefault(param => param.Name == parameter.Name) == null)
            {
                inputList.Add(parameter);
                Inputs = inputList;
            }
            else
            {
                inputList.Remove(Inputs.FirstOrDefault(param => param.Name == parameter.Name));
                inputList.Add(parameter);
                Inputs = inputList;
            }
        }

        /// <summary>
        /// Function that creates the compound child elements
        /// </summary>
        /// <param name="compoundElement"></param>
        /// <returns></returns>
        private XElement CreateCompound(XElement compoundElement)
        {
            // Searches the children of the last element from Reader.GetQueryType for one whose
            // name matches the compound's name, so a compound's schema comes from the query type
            // rather than the main type.
            if (Reader.GetXsdElements(Reader.GetQueryType().Last()).First(element => element.Attribute("name").Value == compoundElement.Attribute("name").Value) != null)
            {
                return Reader.GetXsdElements(Reader.GetQueryType().Last()).First(element => element.Attribute("name").Value == compoundElement.Attribute("name").Value);
            }
            else
            {
                return null;
            }
        }
    }
}
