/*
 * Wraps a WorkflowVariableCollection so it can be stored as a single schema string, either as an
 * XML element named Schema or through ISerializable. Reading __Schema builds the text from the
 * current variables with VariableSchema.Create. Setting it replaces the whole collection with one
 * parsed from the text. AppendVariableCollection adds variables to the wrapped collection in
 * place.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Variables;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using ElbeRix.Flow.Engine.Scripting;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class SerializableWorkflowVariableCollection : ISerializable
    {
        private WorkflowVariableCollection collection;

        public SerializableWorkflowVariableCollection(WorkflowVariableCollection collection)
        {
            this.collection = collection ?? throw new ArgumentNullException(nameof(collection));
        }

        /// <summary>
        /// Variables are added one at a time in enumeration order; a null argument throws once the
        /// loop starts.
        /// </summary>
        public void AppendVariableCollection(IEnumerable<WorkflowVariable> appendCollection)
        {
            foreach (WorkflowVariable variable in appendCollection)
            {
                collection.Add(variable);
            }
        }

        [XmlIgnore]
        public WorkflowVariableCollection WorkflowVariableCollection
        {
            get { return collection; }
        }

        public SerializableWorkflowVariableCollection()
        {
            collection = new WorkflowVariableCollection();
        }


        [XmlElement("Schema")]
        public string __Schema
        {
            get { return VariableSchema.Create(collection); }

            // Replaces the collection rather than merging into it, so any variables added before
            // are discarded.
            set { collection = new WorkflowVariableCollection(VariableSchema.Parse(value)); }
        }

        protected SerializableWorkflowVariableCollection(SerializationInfo info, StreamingContext context)
        {
            // Goes through the __Schema setter, so binary loading parses the text the same way XML
            // loading does.
            __Schema = (string)info.GetValue("__Schema", typeof(string));
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("__Schema", __Schema);
        }

    }
}
