namespace P6WSStubs.Ws.P6.EPSFunding {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateEPSFundingsCompletedEventHandler(object sender, CreateEPSFundingsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteEPSFundingsCompletedEventHandler(object sender, DeleteEPSFundingsCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPSFunding/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSFundingFieldType {

        Amount,

        CreateDate,

        CreateUser,

        EPSId,

        EPSName,

        EPSObjectId,

        FundShare,

        FundingSourceObjectId,

        LastUpdateDate,

        LastUpdateUser,

        ObjectId,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadEPSFundingsCompletedEventHandler(object sender, ReadEPSFundingsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateEPSFundingsCompletedEventHandler(object sender, UpdateEPSFundingsCompletedEventArgs e);
}
