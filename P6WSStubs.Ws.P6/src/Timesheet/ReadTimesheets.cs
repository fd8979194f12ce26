namespace P6WSStubs.Ws.P6.Timesheet
{
    using System.Xml.Serialization;

    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Timesheet/V1")]
    public enum TimesheetFieldType
    {
        ActivityId,
        ActivityObjectId,
        EndDate,
        IsReadOnly,
        ObjectId,
        RemainingHours,
        ResourceName,
        ResourceObjectId,
    }

    [System.Serializable]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.CodeDom.Compiler.GeneratedCode("System.Xml", "4.0.30319.1026")]
    [XmlType(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Timesheet/V1")]
    public class ReadTimesheets
    {
        private TimesheetFieldType[] fieldField;
        private string filterField;
        private string orderByField;

        [XmlElement("Field")]
        public TimesheetFieldType[] Field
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
}
