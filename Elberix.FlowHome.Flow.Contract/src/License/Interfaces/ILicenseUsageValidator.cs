using System;
using System.Collections.Generic;
using Elberix.FlowHome.Flow.Contract.Communication.Dto.License.Content;

namespace Elberix.FlowHome.Flow.Contract.License.Interfaces
{
    /// <summary>
    /// Two checks that each return violation reasons: one of certificate contents against the clock
    /// and the host, one of measured Flow Server usage against licensed rights.
    /// </summary>
    public interface ILicenseUsageValidator
    {
        List<LicenseViolationReason> ValidateSensitiveData<T>(LicenseContents<T> contents, DateTime now, string machineName, string domainName, string motherBoardId, string azureId, string serverAddress) where T : new();
        List<LicenseViolationReason> ValidateFlowServerLicenseUsage(LicenseUsage<FlowServerUsageRights> usage);
    }
}
