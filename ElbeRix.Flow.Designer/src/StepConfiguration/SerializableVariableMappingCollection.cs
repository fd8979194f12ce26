/*
 * Wraps a VariableMappingCollection so it can be stored both by XML serialization and by
 * ISerializable-based formatters. Both paths go through the __Mappings property. Reading it
 * converts each mapping tree into nested SerializableVariableMapping objects, and setting it
 * rebuilds the mappings from them. The constructors and the setter never leave the wrapped
 * collection null: the public constructor rejects null, and a null array becomes an empty
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class SerializableVariableMappingCollection : ISerializable
    {
        private VariableMappingCollection collection;

        [XmlIgnore]
        public VariableMappingCollection VariableMappingCollection
        {
            get { return collection; }
        }

        public SerializableVariableMappingCollection(VariableMappingCollection collection)
        {
            this.collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        public SerializableVariableMappingCollection()
        {
            collection = new VariableMappingCollection();
        }

        /// <summary>
        /// Plain mirror of a VariableMapping with public settable properties, so XmlSerializer can
        /// write and read it; Childs holds the nested mappings recursively.
        /// </summary>
        [Serializable]
        public class SerializableVariableMapping
        {
            public string Mapping { get; set; }

            public string VariableName { get; set; }

            public WorkflowVariable.VariableType VariableType { get; set; }

            public List<SerializableVariableMapping> Childs { get; set; }
        }

        public SerializableVariableMapping[] __Mappings
        {
            get
            {
                // An empty collection is written as null rather than as an empty array, and the
                // setter turns null back into an empty collection, so an empty collection
                // round-trips as empty.
                if (collection != null && collection.Any())
                {
                    return collection.Select(m => ToSerializable(m)).ToArray();
                }
                return null;
            }

            set
            {
                collection = value != null ? new VariableMappingCollection(value.Select(m => FromSerializable(m))) : new VariableMappingCollection();
            }
        }

        /// <summary>
        /// Children are converted recursively, so a mapping tree of any depth becomes a matching
        /// tree of serializable objects.
        /// </summary>
        private static SerializableVariableMapping ToSerializable(VariableMapping mapping)
        {
            return new SerializableVariableMapping()
            {
                Mapping = mapping.MappingExpression,
                VariableName = mapping.VariableName,
                VariableType = mapping.VariableType,
                Childs = mapping.Childs.Select(m => ToSerializable(m)).ToList()
            };            
           
        }

        /// <summary>
        /// When the serialized form has no Childs, the rebuilt mapping gets a null Childs list, not
        /// an empty one.
        /// </summary>
        private static VariableMapping FromSerializable(SerializableVariableMapping serializable)
        {
            return new VariableMapping()
            {
                MappingExpression = serializable.Mapping,
                VariableName = serializable.VariableName,
                VariableType = serializable.VariableType,
                Childs = serializable.Childs?.Select(m => FromSerializable(m)).ToList()
            };
        }

        /// <summary>
        /// Deserialization constructor for ISerializable formatters. Because it goes through the
        /// __Mappings setter, it handles null the same way XML loading does.
        /// </summary>
        protected SerializableVariableMappingCollection(SerializationInfo info, StreamingContext context)
        {
            __Mappings = (SerializableVariableMapping[])info.GetValue("__Mappings", typeof(SerializableVariableMapping[]));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Stores the same converted array that XML uses, under the key the protected
            // constructor reads back.
            info.AddValue("__Mappings", __Mappings);
        }
    }
}
