namespace P6WSStubs.Ws.P6.EPSSpendingPlan {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateEPSSpendingPlansCompletedEventHandler(object sender, CreateEPSSpendingPlansCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteEPSSpendingPlansCompletedEventHandler(object sender, DeleteEPSSpendingPlansCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPSSpendingPlan/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSSpendingPlanFieldType {

        BenefitPlan,

        CreateDate,

        CreateUser,

        Date,

        EPSId,

        EPSName,

        EPSObjectId,

        LastUpdateDate,

        LastUpdateUser,

        ObjectId,

        SpendingPlan,
    }
}
