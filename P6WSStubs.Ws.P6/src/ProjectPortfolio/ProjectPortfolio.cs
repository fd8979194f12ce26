namespace P6WSStubs.Ws.P6.ProjectPortfolio {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectPortfolio/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectPortfolioFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        Description,
        
        /// <remarks/>
        IncludeClosedProjects,
        
        /// <remarks/>
        IncludeWhatIfProjects,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        MemberProject,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        Type,
        
        /// <remarks/>
        UserName,
        
        /// <remarks/>
        UserObjectId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectPortfoliosCompletedEventHandler(object sender, CreateProjectPortfoliosCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectPortfoliosCompletedEventHandler(object sender, ReadProjectPortfoliosCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectPortfoliosCompletedEventHandler(object sender, UpdateProjectPortfoliosCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectPortfoliosCompletedEventHandler(object sender, DeleteProjectPortfoliosCompletedEventArgs e);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectPortfolio/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectPortfolioType {
        
        /// <remarks/>
        Manual,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Auto-Maintained")]
        AutoMaintained,
        
        /// <remarks/>
        Filtered,
    }
}
