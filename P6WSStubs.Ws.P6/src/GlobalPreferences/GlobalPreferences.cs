namespace P6WSStubs.Ws.P6.GlobalPreferences {
    
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesEVEstimateToCompleteTechnique {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("ETC = Remaining Cost for Activity")]
        ETCRemainingCostforActivity,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PF = 1")]
        PF1,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PF = Custom Value")]
        PFCustomValue,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PF = 1 / CPI")]
        PF1CPI,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("PF = 1 / (CPI * SPI)")]
        PF1CPISPI,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesEVPerformancePctCompleteTechnique {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("")]
        Item,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Activity Percent Complete")]
        ActivityPercentComplete,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("0 / 100")]
        Item0100,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("50 / 50")]
        Item5050,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Custom Percent Complete")]
        CustomPercentComplete,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("WBS Milestones Percent Complete")]
        WBSMilestonesPercentComplete,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Activity Percent Complete Using Resource Curves")]
        ActivityPercentCompleteUsingResourceCurves,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesEarnedValueCalculation {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("At Completion Values with Current Dates")]
        AtCompletionValueswithCurrentDates,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Planned Values with Planned Dates")]
        PlannedValueswithPlannedDates,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Planned Values with Current Dates")]
        PlannedValueswithCurrentDates,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesFieldType {
        
        /// <remarks/>
        AlwaysLaunchOnlineHelp,
        
        /// <remarks/>
        BaseCurrencyObjectId,
        
        /// <remarks/>
        ContractManagementURL,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        CustomLabel1,
        
        /// <remarks/>
        CustomLabel2,
        
        /// <remarks/>
        CustomLabel3,
        
        /// <remarks/>
        DayAbbreviation,
        
        /// <remarks/>
        DefaultDuration,
        
        /// <remarks/>
        DefaultTimesheetApprovalManager,
        
        /// <remarks/>
        EVEstimateToCompleteFactor,
        
        /// <remarks/>
        EVEstimateToCompleteTechnique,
        
        /// <remarks/>
        EVPerformancePctCompleteCustomPct,
        
        /// <remarks/>
        EVPerformancePctCompleteTechnique,
        
        /// <remarks/>
        EarnedValueCalculation,
        
        /// <remarks/>
        EnablePasswordPolicy,
        
        /// <remarks/>
        EnableTSAudit,
        
        /// <remarks/>
        FooterLabel1,
        
        /// <remarks/>
        FooterLabel2,
        
        /// <remarks/>
        FooterLabel3,
        
        /// <remarks/>
        HeaderLabel1,
        
        /// <remarks/>
        HeaderLabel2,
        
        /// <remarks/>
        HeaderLabel3,
        
        /// <remarks/>
        HourAbbreviation,
        
        /// <remarks/>
        HoursPerDay,
        
        /// <remarks/>
        HoursPerMonth,
        
        /// <remarks/>
        HoursPerWeek,
        
        /// <remarks/>
        HoursPerYear,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        LogHoursAfterActualFinish,
        
        /// <remarks/>
        LogHoursBeforeActualStart,
        
        /// <remarks/>
        LogHoursCompletedActivities,
        
        /// <remarks/>
        LogHoursInFuture,
        
        /// <remarks/>
        LogHoursNotStartedActivities,
        
        /// <remarks/>
        MaxActivityCodeTreeLevels,
        
        /// <remarks/>
        MaxActivityCodesPerProject,
        
        /// <remarks/>
        MaxActivityIdLength,
        
        /// <remarks/>
        MaxBaselinesPerProject,
        
        /// <remarks/>
        MaxCostAccountLength,
        
        /// <remarks/>
        MaxCostAccountTreeLevels,
        
        /// <remarks/>
        MaxOBSTreeLevels,
        
        /// <remarks/>
        MaxProjectCodeTreeLevels,
        
        /// <remarks/>
        MaxProjectIdLength,
        
        /// <remarks/>
        MaxResourceCodeTreeLevels,
        
        /// <remarks/>
        MaxResourceIdLength,
        
        /// <remarks/>
        MaxResourceTreeLevels,
        
        /// <remarks/>
        MaxRoleIdLength,
        
        /// <remarks/>
        MaxRoleTreeLevels,
        
        /// <remarks/>
        MaxTimesheetResourceHours,
        
        /// <remarks/>
        MaxWBSCodeLength,
        
        /// <remarks/>
        MaxWBSTreeLevels,
        
        /// <remarks/>
        MaximumBaselinesCopiedWithProject,
        
        /// <remarks/>
        MinuteAbbreviation,
        
        /// <remarks/>
        MonthAbbreviation,
        
        /// <remarks/>
        NumberOfAccessibleFutureTimesheets,
        
        /// <remarks/>
        NumberOfAccessiblePastTimesheets,
        
        /// <remarks/>
        ResourcesCanAssignThemselvesToActivities,
        
        /// <remarks/>
        StartDayOfWeek,
        
        /// <remarks/>
        SummarizeByCalendar,
        
        /// <remarks/>
        SummarizeByFinancialPeriods,
        
        /// <remarks/>
        SummaryResourceSpreadInterval,
        
        /// <remarks/>
        SummaryWBSSpreadInterval,
        
        /// <remarks/>
        TimeWindowCompletedActivities,
        
        /// <remarks/>
        TimeWindowNotStartedActivities,
        
        /// <remarks/>
        TimesheetApprovalLevel,
        
        /// <remarks/>
        TimesheetDecimalDigits,
        
        /// <remarks/>
        TimesheetInterval,
        
        /// <remarks/>
        TimesheetPeriodEndsOnDay,
        
        /// <remarks/>
        TimesheetPeriodType,
        
        /// <remarks/>
        UnifierAuthCode,
        
        /// <remarks/>
        UnifierCompanyShortName,
        
        /// <remarks/>
        UnifierWebServiceURL,
        
        /// <remarks/>
        UseCalendarTimePeriodsFlag,
        
        /// <remarks/>
        UseMaxTimesheetResourceHours,
        
        /// <remarks/>
        UseProjectManagerApproval,
        
        /// <remarks/>
        UseTimesheets,
        
        /// <remarks/>
        WBSCategoryLabel,
        
        /// <remarks/>
        WBSCodeSeparator,
        
        /// <remarks/>
        WeekAbbreviation,
        
        /// <remarks/>
        YearAbbreviation,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesSummaryResourceSpreadInterval {
        
        /// <remarks/>
        Month,
        
        /// <remarks/>
        Week,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesSummaryWBSSpreadInterval {
        
        /// <remarks/>
        Month,
        
        /// <remarks/>
        Week,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesTimesheetPeriodEndsOnDay {
        
        /// <remarks/>
        Sunday,
        
        /// <remarks/>
        Monday,
        
        /// <remarks/>
        Tuesday,
        
        /// <remarks/>
        Wednesday,
        
        /// <remarks/>
        Thursday,
        
        /// <remarks/>
        Friday,
        
        /// <remarks/>
        Saturday,
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/GlobalPreferences/V2")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum GlobalPreferencesTimesheetPeriodType {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Every Week")]
        EveryWeek,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Every Two Weeks")]
        EveryTwoWeeks,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Every Four Weeks")]
        EveryFourWeeks,
        
        /// <remarks/>
        [System.Xml.Serialization.XmlEnumAttribute("Every Month")]
        EveryMonth,
    }
}
