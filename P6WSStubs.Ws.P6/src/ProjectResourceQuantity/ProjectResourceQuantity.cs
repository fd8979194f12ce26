namespace P6WSStubs.Ws.P6.ProjectResourceQuantity {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectResourceQuantity/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectResourceQuantityFieldType {
        
        /// <remarks/>
        CommittedFlag,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FinancialPeriod1ObjectId,
        
        /// <remarks/>
        FinancialPeriod1Quantity,
        
        /// <remarks/>
        FinancialPeriod2ObjectId,
        
        /// <remarks/>
        FinancialPeriod2Quantity,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        MonthStartDate,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        ProjectResourceObjectId,
        
        /// <remarks/>
        Quantity,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        RoleObjectId,
        
        /// <remarks/>
        WBSObjectId,
        
        /// <remarks/>
        WeekStartDate,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectResourceQuantitiesCompletedEventHandler(object sender, CreateProjectResourceQuantitiesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectResourceQuantitiesCompletedEventHandler(object sender, ReadProjectResourceQuantitiesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectResourceQuantitiesCompletedEventHandler(object sender, UpdateProjectResourceQuantitiesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectResourceQuantitiesCompletedEventHandler(object sender, DeleteProjectResourceQuantitiesCompletedEventArgs e);
}
