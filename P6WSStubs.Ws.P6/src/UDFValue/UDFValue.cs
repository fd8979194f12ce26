namespace P6WSStubs.Ws.P6.UDFValue
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class UDFValue
    {
        private string codeValueField;
        private System.Nullable<double> costField;
        private bool costFieldSpecified;
        private System.Nullable<System.DateTime> createDateField;
        private bool createDateFieldSpecified;
        private string createUserField;
        private string descriptionField;
        private System.Nullable<double> doubleField;
        private bool doubleFieldSpecified;
        private System.Nullable<System.DateTime> finishDateField;
        private bool finishDateFieldSpecified;
        private int foreignObjectIdField;
        private bool foreignObjectIdFieldSpecified;
        private System.Nullable<int> integerField;
        private bool integerFieldSpecified;
        private System.Nullable<System.DateTime> startDateField;
        private bool startDateFieldSpecified;
        private string textField;
        private System.Nullable<int> uDFCodeObjectIdField;
        private bool uDFCodeObjectIdFieldSpecified;
        private int uDFTypeObjectIdField;
        private bool uDFTypeObjectIdFieldSpecified;
        private string uDFTypeTitleField;

        public string CodeValue
        {
            get { return codeValueField; }
            set { codeValueField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> Cost
        {
            get { return costField; }
            set { costField = value; }
        }

        [XmlIgnore]
        public bool CostSpecified
        {
            get { return costFieldSpecified; }
            set { costFieldSpecified = value; }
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

        public string Description
        {
            get { return descriptionField; }
            set { descriptionField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<double> Double
        {
            get { return doubleField; }
            set { doubleField = value; }
        }

        [XmlIgnore]
        public bool DoubleSpecified
        {
            get { return doubleFieldSpecified; }
            set { doubleFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> FinishDate
        {
            get { return finishDateField; }
            set { finishDateField = value; }
        }

        [XmlIgnore]
        public bool FinishDateSpecified
        {
            get { return finishDateFieldSpecified; }
            set { finishDateFieldSpecified = value; }
        }

        public int ForeignObjectId
        {
            get { return foreignObjectIdField; }
            set { foreignObjectIdField = value; }
        }

        [XmlIgnore]
        public bool ForeignObjectIdSpecified
        {
            get { return foreignObjectIdFieldSpecified; }
            set { foreignObjectIdFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> Integer
        {
            get { return integerField; }
            set { integerField = value; }
        }

        [XmlIgnore]
        public bool IntegerSpecified
        {
            get { return integerFieldSpecified; }
            set { integerFieldSpecified = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<System.DateTime> StartDate
        {
            get { return startDateField; }
            set { startDateField = value; }
        }

        [XmlIgnore]
        public bool StartDateSpecified
        {
            get { return startDateFieldSpecified; }
            set { startDateFieldSpecified = value; }
        }

        public string Text
        {
            get { return textField; }
            set { textField = value; }
        }

        [XmlElement(IsNullable=true)]
        public System.Nullable<int> UDFCodeObjectId
        {
            get { return uDFCodeObjectIdField; }
            set { uDFCodeObjectIdField = value; }
        }

        [XmlIgnore]
        public bool UDFCodeObjectIdSpecified
        {
            get { return uDFCodeObjectIdFieldSpecified; }
            set { uDFCodeObjectIdFieldSpecified = value; }
        }

        public int UDFTypeObjectId
        {
            get { return uDFTypeObjectIdField; }
            set { uDFTypeObjectIdField = value; }
        }

        [XmlIgnore]
        public bool UDFTypeObjectIdSpecified
        {
            get { return uDFTypeObjectIdFieldSpecified; }
            set { uDFTypeObjectIdFieldSpecified = value; }
        }

        public string UDFTypeTitle
        {
            get { return uDFTypeTitleField; }
            set { uDFTypeTitleField = value; }
        }
    }

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public enum UDFValueFieldType
    {
        ActivityObjectId,
        ActivityStepObjectId,
        CalendarObjectId,
        Cost,
        ExpenseCategoryObjectId,
        ExpenseItemObjectId,
        FieldID,
        FieldValue,
        ProjectObjectId,
        ResourceAssignmentObjectId,
        ResourceObjectId,
        RoleObjectId,
        UDFCodeObjectId,
        WBSObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class ReadUDFValues
    {
        private UDFValueFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public UDFValueFieldType[] Field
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
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class UpdateUDFValuesResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class DeleteUDFValuesResponse
    {
        private bool returnField;

        public bool Return
        {
            get { return returnField; }
            set { returnField = value; }
        }
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class DeleteUDFValuesObjectId
    {
        private int foreignObjectIdField;
        private int uDFTypeObjectIdField;

        public int ForeignObjectId
        {
            get { return foreignObjectIdField; }
            set { foreignObjectIdField = value; }
        }

        public int UDFTypeObjectId
        {
            get { return uDFTypeObjectIdField; }
            set { uDFTypeObjectIdField = value; }
        }
    }
}
