namespace P6WSStubs.Ws.P6.FinancialPeriod {
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateFinancialPeriodsCompletedEventHandler(object sender, CreateFinancialPeriodsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteFinancialPeriodsCompletedEventHandler(object sender, DeleteFinancialPeriodsCompletedEventArgs e);

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/FinancialPeriod/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum FinancialPeriodFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        EndDate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        StartDate,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadFinancialPeriodsCompletedEventHandler(object sender, ReadFinancialPeriodsCompletedEventArgs e);

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateFinancialPeriodsCompletedEventHandler(object sender, UpdateFinancialPeriodsCompletedEventArgs e);
}
