/*
 * Declares the environment calls for languages, customer information, licence checks and files,
 * and home information. Each is asynchronous, is wrapped in FlowServerResponse and takes the
 * TSitting value as its first argument.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the environment configuration (languages, licence, FlowHome) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IEnvironmentConfigurationServer <TSitting>
    {
        Task<FlowServerResponse<System.Collections.Generic.List<SharedLanguage>>> GetLanguages(TSitting session);
        /// <summary>
        /// A language is removed by its string code, not by a SharedLanguage object, and the call
        /// answers with a nullable bool.
        /// </summary>
        Task<FlowServerResponse<bool?>> RemoveLanguage(TSitting session, string code);
        Task<FlowServerResponse<bool?>> SaveLanguage(TSitting session, SharedLanguage language);
        Task<FlowServerResponse<SharedCustomerExtendedInfo>> GetCustomerExtendedInfo(TSitting sitting);
        /// <summary>
        /// Answers with a list of SharedLicenseViolation entries rather than a flag, so one call
        /// can return several findings.
        /// </summary>
        Task<FlowServerResponse<System.Collections.Generic.List<SharedLicenseViolation>>> CheckLicence(TSitting sitting);
        Task<FlowServerResponse<SharedLicenseInfo>> GetLicenceInfo(TSitting sitting);
        Task<FlowServerResponse<SharedLicenseFilesReadResult>> GetLicenceFiles(TSitting sitting);
        /// <summary>
        /// Takes the licence file as a single string of signed data and answers with a nullable
        /// bool.
        /// </summary>
        Task<FlowServerResponse<bool?>> UpdateLicenceFile(TSitting sitting, string licenseFileSignedData);
        Task<FlowServerResponse<SharedFlowHomeInfo>> GetFlowHomeInfo(TSitting sitting);
    }
}
