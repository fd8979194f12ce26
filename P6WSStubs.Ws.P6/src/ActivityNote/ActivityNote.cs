namespace P6WSStubs.Ws.P6.ActivityNote
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
    public class ActivityNote
    {
        private string activityIdField;
        private string activityNameField;
        private int activityObjectIdField;
        private bool activityObjectIdFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string noteField;
        private string notebookTopicNameField;
        private int notebookTopicObjectIdField;
        private bool notebookTopicObjectIdFieldSpecified;
        private int objectIdField;
        private bool objectIdFieldSpecified;
        private System.Nullable<int> projectObjectIdField;
        private bool projectObjectIdFieldSpecified;
        private string rawTextNoteField;

        public string ActivityId
        {
            get { return activityIdField; }
            set { activityIdField = value; }
        }

        public string ActivityName
        {
            get { return activityNameField; }
            set { activityNameField = value; }
        }

        public int ActivityObjectId
        {
            get { return activityObjectIdField; }
            set { activityObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ActivityObjectIdSpecified
        {
            get { return activityObjectIdFieldSpecified; }
            set { activityObjectIdFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> CreateDate
        {
            get { return createDateField; }
            set { createDateField = value; }
        }

        [XmlIgnore]
        public bool CreateDateSpecified
        {
            get { return createDateFieldSpecified; }
            set { createDateFieldSpecified = value; }
        }

        public string CreateUser
        {
            get { return createUserField; }
            set { createUserField = value; }
        }

        public string Note
        {
            get { return noteField; }
            set { noteField = value; }
        }

        public string NotebookTopicName
        {
            get { return notebookTopicNameField; }
            set { notebookTopicNameField = value; }
        }

        public int NotebookTopicObjectId
        {
            get { return notebookTopicObjectIdField; }
            set { notebookTopicObjectIdField = value; }
        }

        [XmlIgnore]
        public bool NotebookTopicObjectIdSpecified
        {
            get { return notebookTopicObjectIdFieldSpecified; }
            set { notebookTopicObjectIdFieldSpecified = value; }
        }

        public int ObjectId
        {
            get { return objectIdField; }
            set { objectIdField = value; }
        }

        [XmlIgnore]
        public bool ObjectIdSpecified
        {
            get { return objectIdFieldSpecified; }
            set { objectIdFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> ProjectObjectId
        {
            get { return projectObjectIdField; }
            set { projectObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ProjectObjectIdSpecified
        {
            get { return projectObjectIdFieldSpecified; }
            set { projectObjectIdFieldSpecified = value; }
        }

        public string RawTextNote
        {
            get { return rawTextNoteField; }
            set { rawTextNoteField = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
    public enum ActivityNoteFieldType
    {
        ActivityID,
        ActivityName,
        ActivityObjectId,
        Note,
        NotebookTopicName,
        NotebookTopicObjectId,
        ObjectId,
        ProjectId,
        ProjectObjectId,
        UserObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
    public class ReadActivityNotes
    {
        private ActivityNoteFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public ActivityNoteFieldType[] Field
        {
            get { return fieldField; }
            set { fieldField = value; }
        }

        public string Filter
        {
            get { return filterField; }
            set { filterField = value; }
        }

        public string OrderBy
        {
            get { return orderByField; }
            set { orderByField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
    public class UpdateActivityNotesResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }
}
