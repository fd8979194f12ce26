/*
 * Adapts a MaximoStandardService to the MaximoOperationWrapper contract as a side-effecting,
 * non-query operation always named "changeStatus". The exposed parameter names are the service's
 * own parameters followed by Status, Memo and Date. AddInput sends those three names to service
 * properties and converts every other value by its declared parameter type before handing it to
 * service.AddInput. CreateSoapRequest then builds the envelope from that accumulated service
 * state, so inputs must be added before it is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.Maximo.Maximo.Wrapper
{
    internal class MaximoStandardServiceOperationWrapper : MaximoOperationWrapper
    {
        private readonly MaximoStandardService service;

        public MaximoStandardServiceOperationWrapper(MaximoStandardService service)
        {
            this.service = service;
        }

        public override string Name
        {
            get { return "changeStatus"; }
        }

        public override IEnumerable<string> ParameterNames
        {
            get
            {
                // Service parameters come first and the three fixed names are appended; if the
                // service already declares one of them, the name appears twice.
                return service.Parameters
                    .Select(i => i.Name)
                    .Concat(new[] { "Status", "Memo", "Date" });
            }
        }

        public override void AddInput(string name, string value)
        {
            if (name == "Status")
            {
                service.Status = value;
            }
            else if (name == "Memo")
            {
                service.Memo = value;
            }
            else if (name == "Date")
            {
                // A null or empty value falls back to the current local time; any other text goes
                // through DateTime.Parse, which uses the current culture and throws on unparseable
                // input.
                service.Date = string.IsNullOrEmpty(value) ? DateTime.Now : DateTime.Parse(value);
            }
            else
            {
                // Any name other than the three fixed ones is resolved through the service's
                // parameter lookup.
                MaximoParameter parameter = service.GetParameter(name);
                // Null or empty values are skipped for every handled type, so the input stays
                // unset; Compound falls through the switch and adds nothing. For example, "true"
                // becomes true, while "yes" makes bool.Parse throw FormatException.
                switch ((parameter.Type))
                {
                    case MaximoParameterType.String:
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                service.AddInput(name, value);
                            }
                            break;
                        }

                    case MaximoParameterType.DateTime:
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                service.AddInput(name, DateTime.Parse(value));
                            }
                            break;
                        }

                    case MaximoParameterType.Boolean:
                        {
                            if (!string.IsNullOrEmpty(value))
                            {
                                service.AddInput(name, bool.Parse(value));
                            }
                            break;
                        }
                }
            }
        }

        public override XDocument CreateSoapRequest()
        {
            // The envelope reflects whatever Status, Memo, Date and inputs were set on the service
            // before this call.
            return service.CreateSOAPEnvelope();
        }

        public override bool HasSideEffects
        {
            get { return true; }
        }

        public override bool IsQuery
        {
            get { return false; }
        }

        public override IEnumerable<string> OutputFieldNames
        {
            // The iterator yields nothing, so this operation exposes no output fields.
            get { yield break; }
        }

        public override ConditionRelation QueryConditionRelation
        {
            // This is not a query, so both accessors of this property and of QueryOrderField throw
            // InvalidOperationException.
            get { throw new InvalidOperationException(); }
            set { throw new InvalidOperationException(); }
        }

        public override string QueryOrderField
        {
            get { throw new InvalidOperationException(); }
            set { throw new InvalidOperationException(); }
        }
    }
}
