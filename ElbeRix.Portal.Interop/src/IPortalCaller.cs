using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC.Portal.Models;

namespace ElbeRix.Portal.Interop
{
    /// <summary>
    /// Contract for every call to the portal's JSON interface; each member takes the session key,
    /// which the implementation sends as a request header. IsAlive reports failure by throwing, not
    /// only by returning false, so callers need exception handling around every member.
    /// </summary>
    public interface IPortalCaller
    {
        /// <summary>
        /// Return prepared Export package 
        /// </summary>
        /// <param name="ids">list of tab IDs</param>
        /// <param name="sittingKey">Session key</param>
        /// <returns>Prepared package</returns>
        ExportViewModel ExportPortalTabs(IEnumerable<int> ids, Guid sittingKey);

        /// <summary>
        /// Return list of portal tabs
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <returns>List of portal tabs</returns>
        IEnumerable<TabBaseViewModel> GetPortalTabs(Guid sittingKey);

        /// <summary>
        /// Return list of portal tabs by codes
        /// </summary>
        /// <param name="codes">list of tabs codes</param>
        /// <param name="sittingKey">Session key</param>
        /// <returns>List of portal tabs</returns>
        IEnumerable<TabBaseViewModel> GetPortalTabsByCodes(IEnumerable<Guid> codes, Guid sittingKey);

        /// <summary>
        /// Import a package into a portal
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <param name="data">package</param>
        /// <param name="connectors">list of connectors which comes with package</param>
        /// <returns>Result of import. </returns>
        TabImportResultViewModel ImportPortalTabs(Guid sittingKey, string data, Dictionary<string, string> connectors);

        /// <summary>
        /// Return information about portal is alive
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <returns>True if portal is alive, otherwise False and exception</returns>
        bool IsAlive(Guid sittingKey);
    }
}
