/*
 * Defines the WBS field names that XmlSerializer maps to and from text in the WSExport V2 XML
 * namespace. This long list covers dates, budgets, earned-value settings and a large block of
 * Summary entries. The serializer writes each member as its exact, case-sensitive name and throws
 * when reading text that matches no member. Changing the spelling or capitalization of any entry,
 * such as GUID or OBSName, changes the XML contract.
 */
using System;
using System.CodeDom.Compiler;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.Export
{
    /// <summary>
    /// AnticipatedFinishDate is value 0 and the default for an unset field. AnticipatedStartDate is
    /// 1, Code is 2, ContainsSummaryData is 3, CreateDate is 4 and CurrentBudget is 6. OBSName and
    /// OBSObjectId are declared before ObjectId, so moving entries to a different sort order would
    /// renumber them even though the XML names stay the same. Because every number depends on
    /// position, inserting a member anywhere in this long list shifts all later values. Appending
    /// at the end is the only change that keeps existing numbers.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V2")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum WBSFieldType
    {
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
        IntegratedWBS,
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
        StatusReviewerName,
        /// <remarks/>
        StatusReviewerObjectId,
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
}
