namespace P6WSStubs.Ws.P6.CostAccount {

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/CostAccount/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum CostAccountFieldType {

        CreateDate,

        CreateUser,

        Description,

        Id,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        ObjectId,

        ParentObjectId,

        SequenceNumber,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateCostAccountsCompletedEventHandler(object sender, CreateCostAccountsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteCostAccountsCompletedEventHandler(object sender, DeleteCostAccountsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadCostAccountPathCompletedEventHandler(object sender, ReadCostAccountPathCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadCostAccountsCompletedEventHandler(object sender, ReadCostAccountsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateCostAccountsCompletedEventHandler(object sender, UpdateCostAccountsCompletedEventArgs e);
}
