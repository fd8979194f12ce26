/*
 * Declares the branding calls for themes and the logo, each asynchronous and wrapped in
 * FlowServerResponse. All but one take the caller's TSitting value first. The delete, save and
 * activate calls answer with a nullable bool, not with the changed object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC.Administration.Branding;

namespace ElbeRix.Flow.Communication.Interfaces
{
    /// <summary>Server API of the branding (themes and logos) calls: implemented by the server, called through its HTTP handlers.</summary>
    public interface IBrandingServer <TSitting>
    {
        Task<FlowServerResponse<List<SharedTheme>>> GetThemes(TSitting sitting);
        Task<FlowServerResponse<bool?>> DeleteTheme(TSitting flowSessionSittingKey, Guid identifier);
        Task<FlowServerResponse<bool?>> SaveTheme(TSitting sitting, SharedTheme sharedTheme);
        Task<FlowServerResponse<bool?>> ActivateTheme(TSitting sitting, Guid identifier);
        Task<FlowServerResponse<SharedTheme>> GetActiveTheme(TSitting sitting);
        Task<FlowServerResponse<bool?>> SaveLogo(TSitting sitting, SharedLogo sharedLogo);
        Task<FlowServerResponse<SharedLogo>> GetLogo(TSitting sitting);
        /// <summary>
        /// The only member without a sitting value: it takes an Action&lt;Stream&gt; for the logo
        /// content, and its response carries only a nullable bool.
        /// </summary>
        Task<FlowServerResponse<bool?>> GetLogoContent(Action<Stream> streamIoOperation);
        Task<FlowServerResponse<bool?>> DeleteLogo(TSitting sitting, Guid identifier);
    }
}
