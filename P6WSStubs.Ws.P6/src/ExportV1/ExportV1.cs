namespace P6WSStubs.Ws.P6.ExportV1 {
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskMatrixThresholdFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        RiskMatrixName,
        
        /// <remarks/>
        RiskMatrixObjectId,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionFieldType {
        
        /// <remarks/>
        ActivityId,
        
        /// <remarks/>
        ActivityName,
        
        /// <remarks/>
        ActivityObjectId,
        
        /// <remarks/>
        ActualCost,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FinishDate,
        
        /// <remarks/>
        Id,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        PlannedCost,
        
        /// <remarks/>
        PlannedFinishDate,
        
        /// <remarks/>
        PlannedStartDate,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RemainingCost,
        
        /// <remarks/>
        ResourceId,
        
        /// <remarks/>
        ResourceName,
        
        /// <remarks/>
        ResourceObjectId,
        
        /// <remarks/>
        RiskResponsePlanId,
        
        /// <remarks/>
        RiskResponsePlanName,
        
        /// <remarks/>
        RiskResponsePlanObjectId,
        
        /// <remarks/>
        Score,
        
        /// <remarks/>
        ScoreColor,
        
        /// <remarks/>
        ScoreText,
        
        /// <remarks/>
        StartDate,
        
        /// <remarks/>
        Status,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponseActionImpactFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RiskResponseActionId,
        
        /// <remarks/>
        RiskResponseActionName,
        
        /// <remarks/>
        RiskResponseActionObjectId,
        
        /// <remarks/>
        RiskThresholdLevelCode,
        
        /// <remarks/>
        RiskThresholdLevelName,
        
        /// <remarks/>
        RiskThresholdLevelObjectId,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskResponsePlanFieldType {
        
        /// <remarks/>
        ActualCost,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        FinishDate,
        
        /// <remarks/>
        Id,
        
        /// <remarks/>
        IsActive,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        PlannedCost,
        
        /// <remarks/>
        PlannedFinishDate,
        
        /// <remarks/>
        PlannedStartDate,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectName,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RemainingCost,
        
        /// <remarks/>
        ResponseType,
        
        /// <remarks/>
        RiskId,
        
        /// <remarks/>
        RiskName,
        
        /// <remarks/>
        RiskObjectId,
        
        /// <remarks/>
        Score,
        
        /// <remarks/>
        ScoreText,
        
        /// <remarks/>
        StartDate,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskThresholdFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Level,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ThresholdType,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RiskThresholdLevelFieldType {
        
        /// <remarks/>
        Code,
        
        /// <remarks/>
        Color,
        
        /// <remarks/>
        CostRange,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Level,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProbabilityRange,
        
        /// <remarks/>
        Range,
        
        /// <remarks/>
        RiskThresholdName,
        
        /// <remarks/>
        RiskThresholdObjectId,
        
        /// <remarks/>
        ScheduleRange,
        
        /// <remarks/>
        ToleranceRange,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RoleFieldType {
        
        /// <remarks/>
        CalculateCostFromUnits,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        Id,
        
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
        Responsibilities,
        
        /// <remarks/>
        SequenceNumber,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RoleLimitFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        EffectiveDate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        MaxUnitsPerTime,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        RoleObjectId,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum RoleRateFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        PricePerUnit,
        
        /// <remarks/>
        PricePerUnit2,
        
        /// <remarks/>
        PricePerUnit3,
        
        /// <remarks/>
        PricePerUnit4,
        
        /// <remarks/>
        PricePerUnit5,
        
        /// <remarks/>
        RoleId,
        
        /// <remarks/>
        RoleName,
        
        /// <remarks/>
        RoleObjectId,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ShiftFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum SpreadPeriodType {
        
        /// <remarks/>
        Hour,
        
        /// <remarks/>
        Day,
        
        /// <remarks/>
        Week,
        
        /// <remarks/>
        Month,
        
        /// <remarks/>
        Quarter,
        
        /// <remarks/>
        Year,
        
        /// <remarks/>
        FinancialPeriod,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ThresholdParameterFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        Type,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum UDFCodeFieldType {
        
        /// <remarks/>
        CodeTypeObjectId,
        
        /// <remarks/>
        CodeTypeTitle,
        
        /// <remarks/>
        CodeValue,
        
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
        ObjectId,
        
        /// <remarks/>
        SequenceNumber,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum UDFTypeFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        DataType,
        
        /// <remarks/>
        IsCalculated,
        
        /// <remarks/>
        IsConditional,
        
        /// <remarks/>
        IsSecureCode,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        SubjectArea,
        
        /// <remarks/>
        Title,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum UnitOfMeasureFieldType {
        
        /// <remarks/>
        Abbreviation,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        SequenceNumber,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum WBSCategoryFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        SequenceNumber,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum WBSFieldType {
        
        /// <remarks/>
        AnticipatedFinishDate,
        
        /// <remarks/>
        AnticipatedStartDate,
        
        /// <remarks/>
        Code,
        
        /// <remarks/>
        ContainsSummaryData,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        CurrentBudget,
        
        /// <remarks/>
        CurrentVariance,
        
        /// <remarks/>
        DistributedCurrentBudget,
        
        /// <remarks/>
        EarnedValueComputeType,
        
        /// <remarks/>
        EarnedValueETCComputeType,
        
        /// <remarks/>
        EarnedValueETCUserValue,
        
        /// <remarks/>
        EarnedValueUserPercent,
        
        /// <remarks/>
        FinishDate,
        
        /// <remarks/>
        ForecastFinishDate,
        
        /// <remarks/>
        ForecastStartDate,
        
        /// <remarks/>
        GUID,
        
        /// <remarks/>
        IndependentETCLaborUnits,
        
        /// <remarks/>
        IndependentETCTotalCost,
        
        /// <remarks/>
        IntegratedType,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        OBSName,
        
        /// <remarks/>
        OBSObjectId,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        OriginalBudget,
        
        /// <remarks/>
        ParentObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        ProposedBudget,
        
        /// <remarks/>
        SequenceNumber,
        
        /// <remarks/>
        StartDate,
        
        /// <remarks/>
        Status,
        
        /// <remarks/>
        SummaryAccountingVarianceByCost,
        
        /// <remarks/>
        SummaryAccountingVarianceByLaborUnits,
        
        /// <remarks/>
        SummaryActivityCount,
        
        /// <remarks/>
        SummaryActualDuration,
        
        /// <remarks/>
        SummaryActualExpenseCost,
        
        /// <remarks/>
        SummaryActualFinishDate,
        
        /// <remarks/>
        SummaryActualLaborCost,
        
        /// <remarks/>
        SummaryActualLaborUnits,
        
        /// <remarks/>
        SummaryActualMaterialCost,
        
        /// <remarks/>
        SummaryActualNonLaborCost,
        
        /// <remarks/>
        SummaryActualNonLaborUnits,
        
        /// <remarks/>
        SummaryActualStartDate,
        
        /// <remarks/>
        SummaryActualThisPeriodCost,
        
        /// <remarks/>
        SummaryActualThisPeriodLaborCost,
        
        /// <remarks/>
        SummaryActualThisPeriodLaborUnits,
        
        /// <remarks/>
        SummaryActualThisPeriodMaterialCost,
        
        /// <remarks/>
        SummaryActualThisPeriodNonLaborCost,
        
        /// <remarks/>
        SummaryActualThisPeriodNonLaborUnits,
        
        /// <remarks/>
        SummaryActualTotalCost,
        
        /// <remarks/>
        SummaryActualValueByCost,
        
        /// <remarks/>
        SummaryActualValueByLaborUnits,
        
        /// <remarks/>
        SummaryAtCompletionDuration,
        
        /// <remarks/>
        SummaryAtCompletionExpenseCost,
        
        /// <remarks/>
        SummaryAtCompletionLaborCost,
        
        /// <remarks/>
        SummaryAtCompletionLaborUnits,
        
        /// <remarks/>
        SummaryAtCompletionMaterialCost,
        
        /// <remarks/>
        SummaryAtCompletionNonLaborCost,
        
        /// <remarks/>
        SummaryAtCompletionNonLaborUnits,
        
        /// <remarks/>
        SummaryAtCompletionTotalCost,
        
        /// <remarks/>
        SummaryAtCompletionTotalCostVariance,
        
        /// <remarks/>
        SummaryBaselineCompletedActivityCount,
        
        /// <remarks/>
        SummaryBaselineDuration,
        
        /// <remarks/>
        SummaryBaselineExpenseCost,
        
        /// <remarks/>
        SummaryBaselineFinishDate,
        
        /// <remarks/>
        SummaryBaselineInProgressActivityCount,
        
        /// <remarks/>
        SummaryBaselineLaborCost,
        
        /// <remarks/>
        SummaryBaselineLaborUnits,
        
        /// <remarks/>
        SummaryBaselineMaterialCost,
        
        /// <remarks/>
        SummaryBaselineNonLaborCost,
        
        /// <remarks/>
        SummaryBaselineNonLaborUnits,
        
        /// <remarks/>
        SummaryBaselineNotStartedActivityCount,
        
        /// <remarks/>
        SummaryBaselineStartDate,
        
        /// <remarks/>
        SummaryBaselineTotalCost,
        
        /// <remarks/>
        SummaryBudgetAtCompletionByCost,
        
        /// <remarks/>
        SummaryBudgetAtCompletionByLaborUnits,
        
        /// <remarks/>
        SummaryCompletedActivityCount,
        
        /// <remarks/>
        SummaryCostPercentComplete,
        
        /// <remarks/>
        SummaryCostPercentOfPlanned,
        
        /// <remarks/>
        SummaryCostPerformanceIndexByCost,
        
        /// <remarks/>
        SummaryCostPerformanceIndexByLaborUnits,
        
        /// <remarks/>
        SummaryCostVarianceByCost,
        
        /// <remarks/>
        SummaryCostVarianceByLaborUnits,
        
        /// <remarks/>
        SummaryCostVarianceIndex,
        
        /// <remarks/>
        SummaryCostVarianceIndexByCost,
        
        /// <remarks/>
        SummaryCostVarianceIndexByLaborUnits,
        
        /// <remarks/>
        SummaryDurationPercentComplete,
        
        /// <remarks/>
        SummaryDurationPercentOfPlanned,
        
        /// <remarks/>
        SummaryDurationVariance,
        
        /// <remarks/>
        SummaryEarnedValueByCost,
        
        /// <remarks/>
        SummaryEarnedValueByLaborUnits,
        
        /// <remarks/>
        SummaryEstimateAtCompletionByCost,
        
        /// <remarks/>
        SummaryEstimateAtCompletionByLaborUnits,
        
        /// <remarks/>
        SummaryEstimateAtCompletionHighPercentByLaborUnits,
        
        /// <remarks/>
        SummaryEstimateAtCompletionLowPercentByLaborUnits,
        
        /// <remarks/>
        SummaryEstimateToCompleteByCost,
        
        /// <remarks/>
        SummaryEstimateToCompleteByLaborUnits,
        
        /// <remarks/>
        SummaryExpenseCostPercentComplete,
        
        /// <remarks/>
        SummaryExpenseCostVariance,
        
        /// <remarks/>
        SummaryFinishDateVariance,
        
        /// <remarks/>
        SummaryInProgressActivityCount,
        
        /// <remarks/>
        SummaryLaborCostPercentComplete,
        
        /// <remarks/>
        SummaryLaborCostVariance,
        
        /// <remarks/>
        SummaryLaborUnitsPercentComplete,
        
        /// <remarks/>
        SummaryLaborUnitsVariance,
        
        /// <remarks/>
        SummaryMaterialCostPercentComplete,
        
        /// <remarks/>
        SummaryMaterialCostVariance,
        
        /// <remarks/>
        SummaryNonLaborCostPercentComplete,
        
        /// <remarks/>
        SummaryNonLaborCostVariance,
        
        /// <remarks/>
        SummaryNonLaborUnitsPercentComplete,
        
        /// <remarks/>
        SummaryNonLaborUnitsVariance,
        
        /// <remarks/>
        SummaryNotStartedActivityCount,
        
        /// <remarks/>
        SummaryPerformancePercentCompleteByCost,
        
        /// <remarks/>
        SummaryPerformancePercentCompleteByLaborUnits,
        
        /// <remarks/>
        SummaryPlannedCost,
        
        /// <remarks/>
        SummaryPlannedDuration,
        
        /// <remarks/>
        SummaryPlannedExpenseCost,
        
        /// <remarks/>
        SummaryPlannedFinishDate,
        
        /// <remarks/>
        SummaryPlannedLaborCost,
        
        /// <remarks/>
        SummaryPlannedLaborUnits,
        
        /// <remarks/>
        SummaryPlannedMaterialCost,
        
        /// <remarks/>
        SummaryPlannedNonLaborCost,
        
        /// <remarks/>
        SummaryPlannedNonLaborUnits,
        
        /// <remarks/>
        SummaryPlannedStartDate,
        
        /// <remarks/>
        SummaryPlannedValueByCost,
        
        /// <remarks/>
        SummaryPlannedValueByLaborUnits,
        
        /// <remarks/>
        SummaryProgressFinishDate,
        
        /// <remarks/>
        SummaryRemainingDuration,
        
        /// <remarks/>
        SummaryRemainingExpenseCost,
        
        /// <remarks/>
        SummaryRemainingFinishDate,
        
        /// <remarks/>
        SummaryRemainingLaborCost,
        
        /// <remarks/>
        SummaryRemainingLaborUnits,
        
        /// <remarks/>
        SummaryRemainingMaterialCost,
        
        /// <remarks/>
        SummaryRemainingNonLaborCost,
        
        /// <remarks/>
        SummaryRemainingNonLaborUnits,
        
        /// <remarks/>
        SummaryRemainingStartDate,
        
        /// <remarks/>
        SummaryRemainingTotalCost,
        
        /// <remarks/>
        SummarySchedulePercentComplete,
        
        /// <remarks/>
        SummarySchedulePercentCompleteByLaborUnits,
        
        /// <remarks/>
        SummarySchedulePerformanceIndexByCost,
        
        /// <remarks/>
        SummarySchedulePerformanceIndexByLaborUnits,
        
        /// <remarks/>
        SummaryScheduleVarianceByCost,
        
        /// <remarks/>
        SummaryScheduleVarianceByLaborUnits,
        
        /// <remarks/>
        SummaryScheduleVarianceIndex,
        
        /// <remarks/>
        SummaryScheduleVarianceIndexByCost,
        
        /// <remarks/>
        SummaryScheduleVarianceIndexByLaborUnits,
        
        /// <remarks/>
        SummaryStartDateVariance,
        
        /// <remarks/>
        SummaryToCompletePerformanceIndexByCost,
        
        /// <remarks/>
        SummaryTotalCostVariance,
        
        /// <remarks/>
        SummaryTotalFloat,
        
        /// <remarks/>
        SummaryUnitsPercentComplete,
        
        /// <remarks/>
        SummaryVarianceAtCompletionByLaborUnits,
        
        /// <remarks/>
        TotalBenefitPlan,
        
        /// <remarks/>
        TotalBenefitPlanTally,
        
        /// <remarks/>
        TotalSpendingPlan,
        
        /// <remarks/>
        TotalSpendingPlanTally,
        
        /// <remarks/>
        UnallocatedBudget,
        
        /// <remarks/>
        UndistributedCurrentVariance,
        
        /// <remarks/>
        WBSCategoryObjectId,
        
        /// <remarks/>
        WBSMilestonePercentComplete,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum WBSMilestoneFieldType {
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsCompleted,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Name,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        SequenceNumber,
        
        /// <remarks/>
        WBSCode,
        
        /// <remarks/>
        WBSName,
        
        /// <remarks/>
        WBSObjectId,
        
        /// <remarks/>
        Weight,
    }
}
