namespace P6WSStubs.Ws.P6.EPSBudgetChangeLog {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateEPSBudgetChangeLogsCompletedEventHandler(object sender, CreateEPSBudgetChangeLogsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteEPSBudgetChangeLogsCompletedEventHandler(object sender, DeleteEPSBudgetChangeLogsCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPSBudgetChangeLog/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSBudgetChangeLogFieldType {

        Amount,

        ChangeNumber,

        CreateDate,

        CreateUser,

        Date,

        EPSId,

        EPSName,

        EPSObjectId,

        LastUpdateDate,

        LastUpdateUser,

        ObjectId,

        Reason,

        Responsible,

        Status,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPSBudgetChangeLog/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSBudgetChangeLogStatus {

        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,

        Pending,

        Approved,

        [System.Xml.Serialization.XmlEnumAttribute("Not Approved")]
        NotApproved,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadEPSBudgetChangeLogsCompletedEventHandler(object sender, ReadEPSBudgetChangeLogsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateEPSBudgetChangeLogsCompletedEventHandler(object sender, UpdateEPSBudgetChangeLogsCompletedEventArgs e);
}
