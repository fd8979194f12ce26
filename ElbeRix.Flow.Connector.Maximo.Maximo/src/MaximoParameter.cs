using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo
{
    public abstract class MaximoParameter
    {
        internal XElement ParameterElement { get; set; }

        public string Name { get; internal set; }

        public MaximoParameterType Type { get; internal set; }

        public bool IsOptional { get; internal set; }

        /// <summary>
        ///     Check if a occurence of the paramer is optional.
        /// </summary>
        protected bool CheckOptional(int minOccurs)
        {
            // This returns false when minOccurs is above zero, so a required element reports false
            // here.
            if (minOccurs > 0) return false;
            return true;
        }

        /// <summary>
        ///     Overriden ToString method to return the parameters name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
