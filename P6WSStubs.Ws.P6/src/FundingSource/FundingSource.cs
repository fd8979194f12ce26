namespace P6WSStubs.Ws.P6.FundingSource {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateFundingSourcesCompletedEventHandler(object sender, CreateFundingSourcesCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteFundingSourcesCompletedEventHandler(object sender, DeleteFundingSourcesCompletedEventArgs e);

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/FundingSource/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum FundingSourceFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        Description,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ParentObjectId,
        
        /// <remarks/>
        SequenceNumber,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadFundingSourcePathCompletedEventHandler(object sender, ReadFundingSourcePathCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadFundingSourcesCompletedEventHandler(object sender, ReadFundingSourcesCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateFundingSourcesCompletedEventHandler(object sender, UpdateFundingSourcesCompletedEventArgs e);
}
