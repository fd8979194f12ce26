/*
 * Represents a nested Maximo parameter whose children come from the service's XSD. The constructor
 * asks the reader for the schema elements of the subparameters and marks those documented as
 * unique key components. Each call to GetSubParameter builds a fresh typed parameter from a schema
 * element. AddInput stores values or whole parameters in an input list, replacing any entry with
 * the same name, except compound parameters, which may repeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    /// <summary>
    /// Maximo compound parameter class
    /// </summary>
    public class MaximoCompoundParameter : MaximoParameter
    {
        /// <summary>
        /// Inputs exposes this same list, and each AddInput edits it.
        /// </summary>
        private readonly List<MaximoParameter> inputList;
        private List<XElement> subParameterElementList;
        protected MaximoObjectServiceReader Reader { get; set; }

        private readonly XNamespace xsd = "http://www.w3.org/2001/XMLSchema";

        //Constructor
        internal MaximoCompoundParameter(XElement parameterElement,MaximoObjectServiceReader reader)
        {
            ParameterElement = parameterElement;
            Reader = reader;
            Name = parameterElement.Attribute("name").Value;
            Type = MaximoParameterType.Compound;
            Action = MaximoProcessingAction.None;
            inputList = new List<MaximoParameter>();
            Inputs = inputList;
            // Subparameters must be loaded before unique keys are found, because
            // SetUniqueKeyIdentifiers scans that list.
            SetSubParameters();
            SetUniqueKeyIdentifiers();
        }

        private IEnumerable<XElement> SubParameters => subParameterElementList;

        /// <summary>
        /// List of all subparameter names
        /// </summary>
        public IEnumerable<string> SubParameterNames => SubParameters.Select(p => p.Attribute("name").Value);

        /// <summary>
        /// List of inputs. Inputs are the subparameters with assigned values.
        /// </summary>
        public IEnumerable<MaximoParameter> Inputs { get; internal set; }

        public IEnumerable<XElement> UniqueKeys { get; private set; }

        /// <summary>
        /// Action to perform on this Compound - Add/Update/Sync/Delete
        /// </summary>
        public MaximoProcessingAction Action { get; set; }

        public string Relationship { get; set; }
        public string DeleteForInsert { get; set; }

        /// <summary>
        /// A subparameter is a unique key when its xsd:annotation/xsd:documentation text equals
        /// exactly "Unique Key Component"; elements lacking either level are skipped.
        /// </summary>
        private void SetUniqueKeyIdentifiers()
        {
            var tempUniqueKeys = new List<XElement>();
            foreach (XElement subParam in SubParameters)
            {
                if (subParam.Element(xsd + "annotation") != null &&
                    subParam.Element(xsd + "annotation").Element(xsd + "documentation") != null &&
                    subParam.Element(xsd + "annotation").Element(xsd + "documentation").Value ==
                    "Unique Key Component")
                {
                    tempUniqueKeys.Add(subParam);
                }
            }
            UniqueKeys = tempUniqueKeys;
        }

        /// <summary>
        /// Gets a specific subparameter
        /// </summary>
        /// <param name="subParameterName">Name of the subparameter</param>
        /// <returns>Subparameter (<see cref="MaximoParameter"/>)</returns>
        public MaximoParameter GetSubParameter(string subParameterName)
        {
            // Matches on the name attribute; with duplicate names the first element wins, and an
            // unknown name throws ArgumentException.
            if (SubParameters.FirstOrDefault(p => p.Attribute("name").Value == subParameterName) != null)
            {
                return CreateSubParameter(SubParameters.First(p => p.Attribute("name").Value == subParameterName));
            }
            else
            {
                throw new System.ArgumentException("No such subparameter found", "subParameterName");
            }
        }

        /// <summary>
        /// The type attribute picks the class. No type means a nested compound that shares this
        /// reader; text containing MXBoolean or MXDateTime gives those query types; anything else
        /// gives a string query parameter. For example, type "MXBooleanType" yields
        /// MaximoBooleanQueryParameter.
        /// </summary>
        private MaximoParameter CreateSubParameter(XElement subParameterElement)
        {
            MaximoParameter maximoParameter;
            if (subParameterElement.Attribute("type") == null)
            {
                maximoParameter = new MaximoCompoundParameter(subParameterElement,this.Reader);
            }
            else if (subParameterElement.Attribute("type").Value.Contains("MXBoolean"))
            {
                maximoParameter = new MaximoBooleanQueryParameter(subParameterElement);
            }
            else if (subParameterElement.Attribute("type").Value.Contains("MXDateTime"))
            {
                maximoParameter = new MaximoDateTimeQueryParameter(subParameterElement);
            }
            else
            {
                maximoParameter = new MaximoStringQueryParameter(subParameterElement);
            }
            return maximoParameter;
        }

        private void SetSubParameters()
        {
            subParameterElementList = new List<XElement>();
            var elementList = Reader.GetXsdElements(ParameterElement);
            foreach (var element in elementList)
            {
                subParameterElementList.Add(element);
            }
        }

        /// <summary>
        /// Adds an input (subparameter value) to the Compound parameter
        /// </summary>
        /// <param name="parameterName"></param>
        /// <param name="value"></param>
        public void AddInput(string parameterName, object value)
        {
            // The first value for a name creates the subparameter and stores it, and later values
            // overwrite that stored object's value; only value parameters accept a value, so a
            // compound subparameter throws ArgumentException.
            if (Inputs.FirstOrDefault(param => param.Name == parameterName) == null)
            {
                MaximoParameter parameter = GetSubParameter(parameterName); //Gets a subparameter
                if (parameter is MaximoValueParameter) //Check that the subparameter has a value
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
                if(parameter is MaximoValueParameter)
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
        /// Adds an input (subparameter) to the Compound parameter
        /// </summary>
        /// <param name="subParameter"></param>
        public void AddInput(MaximoParameter subParameter)
        {
            // Compound subparameters are always appended, so several with one name can coexist;
            // any other parameter replaces the earlier entry with that name and ends up at the end
            // of the list.
            if (subParameter is MaximoCompoundParameter || Inputs.FirstOrDefault(param => param.Name == subParameter.Name) == null)
            {
                inputList.Add(subParameter);
                Inputs = inputList;
            }
            else
            {
                inputList.Remove(Inputs.FirstOrDefault(param => param.Name == subParameter.Name));
                inputList.Add(subParameter);
                Inputs = inputList;
            }
        }
    }
}
