// The enums the kept ProjectServiceRef/Project.cs and IntegrationFaultType.cs use (P6 Project service V2 and its fault type).
namespace ElbeRix.Flow.Connector.Primavera.ProjectServiceRef
{
    using System.Xml.Serialization;

    /// <summary>
    /// AnonymousType marks these as inline schema types in the Project V2 namespace. XmlSerializer
    /// matches members by text, not by numeric value, so reordering is harmless. Incoming text that
    /// matches no member makes deserialization throw.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectActivityDefaultActivityType
    {
        /// <summary>
        /// The XmlEnum string is the exact wire text, spaces included, and it is compared
        /// case-sensitively. The member name can be renamed freely, but changing the string changes
        /// what is sent and accepted.
        /// </summary>
        [XmlEnum("Task Dependent")] TaskDependent,
        [XmlEnum("Resource Dependent")] ResourceDependent,
        [XmlEnum("Level of Effort")] LevelofEffort,
        [XmlEnum("Start Milestone")] StartMilestone,
        [XmlEnum("Finish Milestone")] FinishMilestone,
        [XmlEnum("WBS Summary")] WBSSummary,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectActivityDefaultDurationType
    {
        [XmlEnum("Fixed Units/Time")] FixedUnitsTime,
        [XmlEnum("Fixed Duration and Units/Time")] FixedDurationandUnitsTime,
        [XmlEnum("Fixed Units")] FixedUnits,
        [XmlEnum("Fixed Duration and Units")] FixedDurationandUnits,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectActivityDefaultPercentCompleteType
    {
        /// <summary>
        /// These members have no XmlEnum, so each name is itself the wire text. Renaming one
        /// changes the value sent and breaks reading the old value.
        /// </summary>
        Physical,
        Duration,
        Units,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectAssignmentDefaultRateType
    {
        [XmlEnum("Price / Unit")] PriceUnit,
        [XmlEnum("Price / Unit 2")] PriceUnit2,
        [XmlEnum("Price / Unit 3")] PriceUnit3,
        [XmlEnum("Price / Unit 4")] PriceUnit4,
        [XmlEnum("Price / Unit 5")] PriceUnit5,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectCriticalActivityPathType
    {
        [XmlEnum("Critical Float")] CriticalFloat,
        [XmlEnum("Longest Path")] LongestPath,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectDefaultPriceTimeUnits
    {
        [XmlEnum("")] Item,
        Hour,
        Day,
        Week,
        Month,
        Year,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectDiscountApplicationPeriod
    {
        Month,
        Quarter,
        Year,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectEarnedValueComputeType
    {
        [XmlEnum("Activity Percent Complete")] ActivityPercentComplete,
        /// <summary>
        /// The Item prefix exists because wire text such as "0 / 100" cannot serve as an
        /// identifier. Only the XmlEnum string matters on the wire.
        /// </summary>
        [XmlEnum("0 / 100")] Item0100,
        [XmlEnum("50 / 50")] Item5050,
        [XmlEnum("Custom Percent Complete")] CustomPercentComplete,
        [XmlEnum("WBS Milestones Percent Complete")] WBSMilestonesPercentComplete,
        [XmlEnum("Activity Percent Complete Using Resource Curves")] ActivityPercentCompleteUsingResourceCurves,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectEarnedValueETCComputeType
    {
        [XmlEnum("ETC = Remaining Cost for Activity")] ETCRemainingCostforActivity,
        [XmlEnum("PF = 1")] PF1,
        [XmlEnum("PF = Custom Value")] PFCustomValue,
        [XmlEnum("PF = 1 / CPI")] PF1CPI,
        [XmlEnum("PF = 1 / (CPI * SPI)")] PF1CPISPI,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectHistoryInterval
    {
        Month,
        Week,
        Quarter,
        Year,
        [XmlEnum("Financial Period")] FinancialPeriod,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectHistoryLevel
    {
        None,
        Project,
        WBS,
        Activity,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectIntegratedType
    {
        [XmlEnum("")] Item,
        ERP,
        Gateway,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectRiskLevel
    {
        [XmlEnum("Very High")] VeryHigh,
        High,
        Medium,
        Low,
        [XmlEnum("Very Low")] VeryLow,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectStatus
    {
        Planned,
        Active,
        Inactive,
        [XmlEnum("What-If")] WhatIf,
        Requested,
        Template,
    }

    [XmlType(AnonymousType = true, Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/Project/V2")]
    public enum ProjectSummaryLevel
    {
        [XmlEnum("Assignment Level")] AssignmentLevel,
        [XmlEnum("Activity Level")] ActivityLevel,
        [XmlEnum("WBS Level")] WBSLevel,
    }

    /// <summary>
    /// Unlike the Project enums, this is a named type in the IntegrationFaultType V1 namespace. It
    /// must keep that namespace to match the fault detail it is read from.
    /// </summary>
    [XmlType(Namespace = "http://xmlns.oracle.com/Primavera/P6/WS/IntegrationFaultType/V1")]
    public enum IntegrationFaultCodeType
    {
        Client,
        Server,
    }
}
