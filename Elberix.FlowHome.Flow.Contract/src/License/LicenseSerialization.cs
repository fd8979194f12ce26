/*
 * Shared Json.NET settings for usage files: type names are written where a value's type differs
 * from its declared type, and on reading only types of this assembly are bound.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Elberix.FlowHome.Flow.Contract.License
{
    public static class LicenseSerialization
    {
        public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            SerializationBinder = new OwnTypesBinder()
        };

        /// <summary>Only types of this assembly are created from the type names in a usage file.</summary>
        private class OwnTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // A type from another assembly throws here, which usage file reading turns into a
                // read error.
                if (assemblyName != typeof(LicenseSerialization).Assembly.GetName().Name)
                    throw new JsonSerializationException("Type " + typeName + " is not a licence type.");
                return base.BindToType(assemblyName, typeName);
            }
        }
    }
}
