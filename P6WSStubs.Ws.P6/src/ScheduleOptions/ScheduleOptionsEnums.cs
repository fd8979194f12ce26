namespace P6WSStubs.Ws.P6.ScheduleOptions {
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ScheduleOptions/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ScheduleOptionsComputeTotalFloatType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Start Float = Late Start - Early Start")]
        StartFloatLateStartEarlyStart,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Finish Float = Late Finish - Early Finish")]
        FinishFloatLateFinishEarlyFinish,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Smallest of Start Float and Finish Float")]
        SmallestofStartFloatandFinishFloat,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ScheduleOptions/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ScheduleOptionsCriticalActivityPathType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Critical Float")]
        CriticalFloat,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Longest Path")]
        LongestPath,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ScheduleOptions/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ScheduleOptionsFieldType {
        
        /// <remarks/>
        CalculateFloatBasedOnFinishDate,
        
        /// <remarks/>
        ComputeTotalFloatType,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        CriticalActivityFloatThreshold,
        
        /// <remarks/>
        CriticalActivityPathType,
        
        /// <remarks/>
        IgnoreOtherProjectRelationships,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        LevelResourcesDuringScheduling,
        
        /// <remarks/>
        MakeOpenEndedActivitiesCritical,
        
        /// <remarks/>
        MaximumMultipleFloatPaths,
        
        /// <remarks/>
        MultipleFloatPathsEnabled,
        
        /// <remarks/>
        MultipleFloatPathsEndingActivityObjectId,
        
        /// <remarks/>
        MultipleFloatPathsUseTotalFloat,
        
        /// <remarks/>
        OutOfSequenceScheduleType,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RecalculateResourceCosts,
        
        /// <remarks/>
        RelationshipLagCalendar,
        
        /// <remarks/>
        StartToStartLagCalculationType,
        
        /// <remarks/>
        UseExpectedFinishDates,
        
        /// <remarks/>
        UserName,
        
        /// <remarks/>
        UserObjectId,
    }
    
    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ScheduleOptions/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ScheduleOptionsOutOfSequenceScheduleType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Retained Logic")]
        RetainedLogic,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Progress Override")]
        ProgressOverride,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Actual Dates")]
        ActualDates,
    }
}
