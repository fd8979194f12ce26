namespace P6WSStubs.Ws.P6.ProjectFunding {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectFunding/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectFundingFieldType {
        
        /// <remarks/>
        Amount,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FundShare,
        
        /// <remarks/>
        FundingSourceObjectId,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectFundingsCompletedEventHandler(object sender, CreateProjectFundingsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectFundingsCompletedEventHandler(object sender, ReadProjectFundingsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectFundingsCompletedEventHandler(object sender, UpdateProjectFundingsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectFundingsCompletedEventHandler(object sender, DeleteProjectFundingsCompletedEventArgs e);
}
