/*
 * Holds fixed menus of process names, one public static list per business segment, and each list
 * ends with the catch-all entry "Other". The field names end in the segment words that Consts
 * defines, from Administration to Service, so each entry of ProcessBusinessSegmentList except the
 * Not selected placeholder has a list here with the matching suffix. The fields are static but not
 * readonly, and they hold mutable List instances. Any code that adds to, removes from or reassigns
 * one therefore changes it for every reader in the process.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Model.ApplicationMetaDataListValues
{
    public static class CustomerProcessesLists
    {

        /// <summary>
        /// The entries come back in the order written here, and "Other" is kept last, as in every
        /// list of this class.
        /// </summary>
        public static List<string> CustomerProcessAdministration = new List<string>()
        {
            "Time and Attendance",
            "Expense Reporting",
            "Employee Management",
            "Document Management",
            "Surveys",
            "Other"
        };

        public static List<string> CustomerProcessEngineering = new List<string>()
        {
            "Change Requests",
            "Approvals",
            "Part Revisions",
            "Drawings",
            "Other"
        };

        public static List<string> CustomerProcessFinance = new List<string>()
        {
            "Invoice Management",
            "Posting Control",
            "Invoice Approval",
            "Accounts Payable",
            "Accounts Receivable",
            "External Vouchers",
            "Chart of Accounts Management",
            "Other"
        };

        /// <summary>
        /// Healthcare has just one real entry, which has the same text as its segment, plus
        /// "Other".
        /// </summary>
        public static List<string> CustomerProcessHealthcare = new List<string>()
        {
            "Healthcare",
            "Other"
        };

        public static List<string> CustomerProcessLogistics = new List<string>()
        {
            "Pick-Pack-Ship",
            "Inventory Transfer",
            "Stock Control",
            "Arrival",
            "Returns",
            "Counting",
            "Quality Control",
            "Other"
        };
        public static List<string> CustomerProcessMaintenance = new List<string>()
        {
            "Fault Reporting",
            "Work Order Management",
            "Material Issuing",
            "Equipment Management",
            "Work Order Reporting",
            "Preventive Maintenance",
            "Resource Management",
            "Risk Management",
            "Other"
        };

        public static List<string> CustomerProcessManufacturing = new List<string>()
        {
            "Planning",
            "Material Issuing and Picking",
            "Operation Reporting",
            "Kanban",
            "Scrap Management",
            "Quality Management",
            "Other"
        };

        /// <summary>
        /// The Other segment offers nothing but the catch-all entry itself.
        /// </summary>
        public static List<string> CustomerProcessOther = new List<string>() { "Other" };

        public static List<string> CustomerProcessProject = new List<string>()
        {
            "Time Reporting",
            "Project Management",
            "Other"
        };

        public static List<string> CustomerProcessPurchasing = new List<string>()
        {
            "Request for Proposal",
            "Agreement Management",
            "Purchase Requisitions",
            "Purchase Orders",
            "Supplier Management",
            "Purchase Authorization",
            "Other"
        };

        public static List<string> CustomerProcessSales = new List<string>()
        {
            "Accounts and Contacts",
            "Activity Management",
            "Opportunity Management",
            "Order Handling",
            "Sales Forecasting",
            "Customer Management",
            "Other"
        };

        /// <summary>
        /// Service repeats the first seven Maintenance entries in the same order. It then adds Time
        /// Reporting and Customer and Agreement Management before Risk Management and Other. Each
        /// list is a separate List instance, so editing a shared entry in one does not change the
        /// other.
        /// </summary>
        public static List<string> CustomerProcessService = new List<string>()
        {
            "Fault Reporting",
            "Work Order Management",
            "Material Issuing",
            "Equipment Management",
            "Work Order Reporting",
            "Preventive Maintenance",
            "Resource Management",
            "Time Reporting",
            "Customer and Agreement Management",
            "Risk Management",
            "Other"
        };
    }
}
