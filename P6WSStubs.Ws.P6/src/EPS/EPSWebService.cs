namespace P6WSStubs.Ws.P6.EPS {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateEPSCompletedEventHandler(object sender, CreateEPSCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteEPSCompletedEventHandler(object sender, DeleteEPSCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPS/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSFieldType {

        AnticipatedFinishDate,

        AnticipatedStartDate,

        CreateDate,

        CreateUser,

        CurrentBudget,

        CurrentVariance,

        DistributedCurrentBudget,

        FinishDate,

        GUID,

        Id,

        IndependentETCLaborUnits,

        IndependentETCTotalCost,

        LastSummarizedDate,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        OBSName,

        OBSObjectId,

        ObjectId,

        OriginalBudget,

        ParentObjectId,

        PlannedStartDate,

        ProjectObjectId,

        ProposedBudget,

        SequenceNumber,

        StartDate,

        SummaryAccountingVarianceByCost,

        SummaryAccountingVarianceByLaborUnits,

        SummaryActivityCount,

        SummaryActualDuration,

        SummaryActualExpenseCost,

        SummaryActualFinishDate,

        SummaryActualLaborCost,

        SummaryActualLaborUnits,

        SummaryActualMaterialCost,

        SummaryActualNonLaborCost,

        SummaryActualNonLaborUnits,

        SummaryActualStartDate,

        SummaryActualThisPeriodCost,

        SummaryActualThisPeriodLaborCost,

        SummaryActualThisPeriodLaborUnits,

        SummaryActualThisPeriodMaterialCost,

        SummaryActualThisPeriodNonLaborCost,

        SummaryActualThisPeriodNonLaborUnits,

        SummaryActualTotalCost,

        SummaryActualValueByCost,

        SummaryActualValueByLaborUnits,

        SummaryAtCompletionDuration,

        SummaryAtCompletionExpenseCost,

        SummaryAtCompletionLaborCost,

        SummaryAtCompletionLaborUnits,

        SummaryAtCompletionMaterialCost,

        SummaryAtCompletionNonLaborCost,

        SummaryAtCompletionNonLaborUnits,

        SummaryAtCompletionTotalCost,

        SummaryAtCompletionTotalCostVariance,

        SummaryBaselineCompletedActivityCount,

        SummaryBaselineDuration,

        SummaryBaselineExpenseCost,

        SummaryBaselineFinishDate,

        SummaryBaselineInProgressActivityCount,

        SummaryBaselineLaborCost,

        SummaryBaselineLaborUnits,

        SummaryBaselineMaterialCost,

        SummaryBaselineNonLaborCost,

        SummaryBaselineNonLaborUnits,

        SummaryBaselineNotStartedActivityCount,

        SummaryBaselineStartDate,

        SummaryBaselineTotalCost,

        SummaryBudgetAtCompletionByCost,

        SummaryBudgetAtCompletionByLaborUnits,

        SummaryCompletedActivityCount,

        SummaryCostPercentComplete,

        SummaryCostPercentOfPlanned,

        SummaryCostPerformanceIndexByCost,

        SummaryCostPerformanceIndexByLaborUnits,

        SummaryCostVarianceByCost,

        SummaryCostVarianceByLaborUnits,

        SummaryCostVarianceIndex,

        SummaryCostVarianceIndexByCost,

        SummaryCostVarianceIndexByLaborUnits,

        SummaryDurationPercentComplete,

        SummaryDurationPercentOfPlanned,

        SummaryDurationVariance,

        SummaryEarnedValueByCost,

        SummaryEarnedValueByLaborUnits,

        SummaryEstimateAtCompletionByCost,

        SummaryEstimateAtCompletionByLaborUnits,

        SummaryEstimateAtCompletionHighPercentByLaborUnits,

        SummaryEstimateAtCompletionLowPercentByLaborUnits,

        SummaryEstimateToCompleteByCost,

        SummaryEstimateToCompleteByLaborUnits,

        SummaryExpenseCostPercentComplete,

        SummaryExpenseCostVariance,

        SummaryFinishDateVariance,

        SummaryInProgressActivityCount,

        SummaryLaborCostPercentComplete,

        SummaryLaborCostVariance,

        SummaryLaborUnitsPercentComplete,

        SummaryLaborUnitsVariance,

        SummaryMaterialCostPercentComplete,

        SummaryMaterialCostVariance,

        SummaryNonLaborCostPercentComplete,

        SummaryNonLaborCostVariance,

        SummaryNonLaborUnitsPercentComplete,

        SummaryNonLaborUnitsVariance,

        SummaryNotStartedActivityCount,

        SummaryPerformancePercentCompleteByCost,

        SummaryPerformancePercentCompleteByLaborUnits,

        SummaryPlannedCost,

        SummaryPlannedDuration,

        SummaryPlannedExpenseCost,

        SummaryPlannedFinishDate,

        SummaryPlannedLaborCost,

        SummaryPlannedLaborUnits,

        SummaryPlannedMaterialCost,

        SummaryPlannedNonLaborCost,

        SummaryPlannedNonLaborUnits,

        SummaryPlannedStartDate,

        SummaryPlannedValueByCost,

        SummaryPlannedValueByLaborUnits,

        SummaryProgressFinishDate,

        SummaryRemainingDuration,

        SummaryRemainingExpenseCost,

        SummaryRemainingFinishDate,

        SummaryRemainingLaborCost,

        SummaryRemainingLaborUnits,

        SummaryRemainingMaterialCost,

        SummaryRemainingNonLaborCost,

        SummaryRemainingNonLaborUnits,

        SummaryRemainingStartDate,

        SummaryRemainingTotalCost,

        SummarySchedulePercentComplete,

        SummarySchedulePercentCompleteByLaborUnits,

        SummarySchedulePerformanceIndexByCost,

        SummarySchedulePerformanceIndexByLaborUnits,

        SummaryScheduleVarianceByCost,

        SummaryScheduleVarianceByLaborUnits,

        SummaryScheduleVarianceIndex,

        SummaryScheduleVarianceIndexByCost,

        SummaryScheduleVarianceIndexByLaborUnits,

        SummaryStartDateVariance,

        SummaryToCompletePerformanceIndexByCost,

        SummaryTotalCostVariance,

        SummaryTotalFloat,

        SummaryUnitsPercentComplete,

        SummaryVarianceAtCompletionByLaborUnits,

        TotalBenefitPlan,

        TotalBenefitPlanTally,

        TotalFunding,

        TotalSpendingPlan,

        TotalSpendingPlanTally,

        UnallocatedBudget,

        UndistributedCurrentVariance,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadEPSCompletedEventHandler(object sender, ReadEPSCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadEPSPathCompletedEventHandler(object sender, ReadEPSPathCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectEPSPathCompletedEventHandler(object sender, ReadProjectEPSPathCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateEPSCompletedEventHandler(object sender, UpdateEPSCompletedEventArgs e);
}
