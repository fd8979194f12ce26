namespace P6WSStubs.Ws.P6.ProjectV1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ConvertProjectToBaselineCompletedEventHandler(object sender, ConvertProjectToBaselineCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CopyProjectCompletedEventHandler(object sender, CopyProjectCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CopyProjectAsReflectionCompletedEventHandler(object sender, CopyProjectAsReflectionCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CopyProjectAsBaselineCompletedEventHandler(object sender, CopyProjectAsBaselineCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CopyBaselineCompletedEventHandler(object sender, CopyBaselineCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectsCompletedEventHandler(object sender, CreateProjectsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectsCompletedEventHandler(object sender, DeleteProjectsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CalculateProjectScoreCompletedEventHandler(object sender, CalculateProjectScoreCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateCopyAsTemplateCompletedEventHandler(object sender, CreateCopyAsTemplateCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectFromTemplateCompletedEventHandler(object sender, CreateProjectFromTemplateCompletedEventArgs e);
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectActivityDefaultActivityType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Task Dependent")]
        TaskDependent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Resource Dependent")]
        ResourceDependent,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Level of Effort")]
        LevelofEffort,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Start Milestone")]
        StartMilestone,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Finish Milestone")]
        FinishMilestone,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("WBS Summary")]
        WBSSummary,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectActivityDefaultDurationType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Units/Time")]
        FixedUnitsTime,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Duration and Units/Time")]
        FixedDurationandUnitsTime,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Units")]
        FixedUnits,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Fixed Duration and Units")]
        FixedDurationandUnits,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectActivityDefaultPercentCompleteType {
        
        /// <remarks/>
        Physical,
        
        /// <remarks/>
        Duration,
        
        /// <remarks/>
        Units,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectAssignmentDefaultRateType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Price / Unit")]
        PriceUnit,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Price / Unit 2")]
        PriceUnit2,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Price / Unit 3")]
        PriceUnit3,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Price / Unit 4")]
        PriceUnit4,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Price / Unit 5")]
        PriceUnit5,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectCriticalActivityPathType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical Float")]
        CriticalFloat,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Longest Path")]
        LongestPath,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectDefaultPriceTimeUnits {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        Hour,
        
        /// <remarks/>
        Day,
        
        /// <remarks/>
        Week,
        
        /// <remarks/>
        Month,
        
        /// <remarks/>
        Year,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Project/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectDiscountApplicationPeriod {
        
        /// <remarks/>
        Month,
        
        /// <remarks/>
        Quarter,
        
        /// <remarks/>
        Year,
    }
}
