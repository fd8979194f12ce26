/*
 * Wraps OPC UA transport configurations and their collection for editing. A missing URI scheme or
 * type name is filled with the TCP defaults when wrapped. The validators return a list of messages
 * that is empty when the entry is acceptable: ValidateNew is for an entry not yet in the list, and
 * ValidateEdit is for one already in it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Connector.OPCUA.Configuration
{
    public class TransportConfigurationCollectionWrapper : WrappedCollection<TransportConfigurationWrapper, Opc.Ua.TransportConfiguration>
    {
        public TransportConfigurationCollectionWrapper(Opc.Ua.TransportConfigurationCollection collection) : base(collection)
        {
            
        }
        /// <summary>
        /// Factory override that turns each raw OPC UA item into its wrapper.
        /// </summary>
        public override TransportConfigurationWrapper CreateWrappedInstance(Opc.Ua.TransportConfiguration obj)
        {
            return new TransportConfigurationWrapper(obj);
        }
    }

    public class TransportConfigurationWrapper : WrappedOPCType<Opc.Ua.TransportConfiguration>
    {
        public TransportConfigurationWrapper(Opc.Ua.TransportConfiguration transportConfiguration) : base(transportConfiguration)
        {
            // The null check runs only after base(...) has received the argument. The defaults are
            // written into the passed object itself, so wrapping changes the underlying
            // configuration.
            if (transportConfiguration == null) throw new ArgumentNullException(nameof(transportConfiguration));
            if (transportConfiguration.UriScheme == null)
            {
                transportConfiguration.UriScheme = "opc.tcp";
            }

            if (transportConfiguration.TypeName == null)
            {
                transportConfiguration.TypeName = "Opc.Ua.Bindings.UaTcpBinding";
            }
        }

        [System.ComponentModel.DisplayName("Uri scheme")]
        public string UriScheme
        {
            get => OPCType.UriScheme;
            set => OPCType.UriScheme = value;
        }

        [System.ComponentModel.DisplayName("Type name")]
        public string TypeName
        {
            get => OPCType.TypeName;
            set => OPCType.TypeName = value;
        }

        public static List<string> ValidateNew(TransportConfigurationWrapper wrapper, IList<TransportConfigurationWrapper> list)
        {
            var message = new List<string>();

            // Any listed entry with an equal scheme counts as a duplicate, including two null
            // schemes; string == compares ordinally and is case-sensitive.
            if (list.Any(l => l.UriScheme == wrapper.UriScheme))
            {
                message.Add("Transport configuration with that uri scheme name already exists");
            }

            if (string.IsNullOrWhiteSpace(wrapper.TypeName))
            {
                message.Add("Type name cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(wrapper.UriScheme))
            {
                message.Add("Uri scheme cannot be empty");
            }

            return message;
        }

        public static List<string> ValidateEdit(TransportConfigurationWrapper wrapper, IList<TransportConfigurationWrapper> list)
        {
            var message = new List<string>();
            // Excludes the entry whose wrapped OPC object is the one being edited, so saving an
            // entry with its scheme unchanged does not clash with itself.
            if (list.Any(l => l.OPCType != wrapper.OPCType && l.UriScheme == wrapper.UriScheme))
            {
                message.Add("Transport configuration with that uri scheme name already exists");
            }

            if (string.IsNullOrWhiteSpace(wrapper.TypeName))
            {
                message.Add("Type name cannot be empty");
            }

            if (string.IsNullOrWhiteSpace(wrapper.UriScheme))
            {
                message.Add("Uri scheme cannot be empty");
            }

            return message;
        }
        /// <summary>
        /// A default entry shows as "opc.tcp, Opc.Ua.Bindings.UaTcpBinding".
        /// </summary>
        public override string ToString()
        {
            return $"{UriScheme}, {TypeName}";
        }
    }
}
