using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace P6WSStubs.Ws.P6.ExportV1
{
    /// <summary>
    /// V1 export fields for activity expenses. Each expense refers to its activity, cost account
    /// and expense category through Id, Name and ObjectId members, and exposes planned, actual,
    /// remaining and at-completion members for both cost and units. Because members serialize by
    /// name under the V1 namespace, this list must follow the V1 schema even where the V2 schema
    /// differs.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/WSExport/V1")]
    [Serializable, GeneratedCode("System.Xml", "4.0.30319.1026")]
    public enum ActivityExpenseFieldType
    {
        /// <remarks/>
        AccrualType,
        /// <remarks/>
        ActivityId,
        /// <remarks/>
        ActivityName,
        /// <remarks/>
        ActivityObjectId,
        /// <remarks/>
        ActualCost,
        /// <remarks/>
        ActualUnits,
        /// <remarks/>
        AtCompletionCost,
        /// <remarks/>
        AtCompletionUnits,
        /// <remarks/>
        AutoComputeActuals,
        /// <remarks/>
        CostAccountId,
        /// <remarks/>
        CostAccountName,
        /// <remarks/>
        CostAccountObjectId,
        /// <remarks/>
        CreateDate,
        /// <remarks/>
        CreateUser,
        /// <remarks/>
        DocumentNumber,
        /// <remarks/>
        ExpenseCategoryName,
        /// <remarks/>
        ExpenseCategoryObjectId,
        /// <remarks/>
        ExpenseDescription,
        /// <remarks/>
        ExpenseItem,
        /// <remarks/>
        ExpensePercentComplete,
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
        OverBudget,
        /// <remarks/>
        PlannedCost,
        /// <remarks/>
        PlannedUnits,
        /// <remarks/>
        PricePerUnit,
        /// <remarks/>
        ProjectId,
        /// <remarks/>
        ProjectObjectId,
        /// <remarks/>
        RemainingCost,
        /// <remarks/>
        RemainingUnits,
        /// <remarks/>
        UnitOfMeasure,
        /// <remarks/>
        Vendor,
        /// <remarks/>
        WBSObjectId,
    }
}
