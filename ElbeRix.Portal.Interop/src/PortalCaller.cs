using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using NServiceKit.Text;
using static System.String;

namespace ElbeRix.Portal.Interop
{
    /// <summary>
    /// Capsule around all methode to connect with portal
    /// </summary>
    public class PortalCaller : IPortalCaller
    {
        /// <summary>
        /// Base address with no trailing slash expected, since every request appends "/api/..."
        /// directly; a trailing slash would give a double slash in the path.
        /// </summary>
        private string PortalAddress { get; }

        /// <param name="portalAddress"> url where is portal </param>
        public PortalCaller(string portalAddress)
        {
            // Stored as given with no check, so a null or malformed address only fails when the
            // first request is made.
            PortalAddress = portalAddress;
        }

        /// <summary>
        /// Return information about portal is alive
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <returns>True if portal is alive, otherwise False and exception</returns>
        public virtual bool IsAlive(Guid sittingKey)
        {
            // Any transport or HTTP error surfaces as an exception from the request rather than as
            // false, so callers must catch to treat an unreachable portal as not alive.
            return ($"{PortalAddress}/api/isAlive").GetJsonFromUrl(r => AddHeader(r, sittingKey)).FromJson<bool>();
        }

        /// <summary>
        /// Return list of portal tabs
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <returns>List of portal tabs</returns>
        public virtual IEnumerable<TabBaseViewModel> GetPortalTabs(Guid sittingKey)
        {
            return ($"{PortalAddress}/api/listOfTabs").GetJsonFromUrl(r => AddHeader(r, sittingKey)).FromJson<IEnumerable<TabBaseViewModel>>();
        }

        /// <summary>
        /// Return list of portal tabs by codes
        /// </summary>
        /// <param name="codes">list of tabs codes</param>
        /// <param name="sittingKey">Session key</param>
        /// <returns>List of portal tabs</returns>
        public virtual IEnumerable<TabBaseViewModel> GetPortalTabsByCodes(IEnumerable<Guid> codes, Guid sittingKey)
        {
            // A null code list is sent as an empty array, so the portal always receives a Codes
            // field rather than null.
            return ($"{PortalAddress}/api/listOfTabsByCodes").PostJsonToUrl(new {Codes = (codes ?? new List<Guid>()).ToArray()}, r => AddHeader(r, sittingKey)).FromJson<IEnumerable<TabBaseViewModel>>();
        }

        /// <summary>
        /// Return prepared Export package 
        /// </summary>
        /// <param name="ids">list of tab IDs</param>
        /// <param name="sittingKey">Session key</param>
        /// <returns>Prepared package</returns>
        public ExportViewModel ExportPortalTabs(IEnumerable<int> ids, Guid sittingKey)
        {
            // Same null handling as for codes: null ids become an empty Ids array. This method is
            // not virtual, unlike the other calls, so subclasses cannot override it.
            return ($"{PortalAddress}/api/exportTabs").PostJsonToUrl(new {Ids = (ids ?? new List<int>()).ToArray()}, r => AddHeader(r, sittingKey)).FromJson<ExportViewModel>();
        }

        /// <summary>
        /// Import a package into a portal
        /// </summary>
        /// <param name="sittingKey">Session key</param>
        /// <param name="data">package</param>
        /// <param name="connectors">list of connectors which comes with package</param>
        /// <returns>Result of import. </returns>
        public virtual TabImportResultViewModel ImportPortalTabs(Guid sittingKey, string data, Dictionary<string, string> connectors)
        {
            // Data and connectors are passed through unchanged; null values are serialized as
            // whatever the JSON library emits for null.
            return ($"{PortalAddress}/api/importTabsFromPackageSolution").PostJsonToUrl(new TabImportViewModel { Data = data, Connectors = connectors }, r => AddHeader(r, sittingKey)).FromJson<TabImportResultViewModel>();
        }

        /// <summary>
        /// Add header with session key
        /// </summary>
        /// <param name="webRequest">Web request</param>
        /// <param name="sittingKey">Session key</param>
        private static void AddHeader(WebRequest webRequest, Guid sittingKey)
        {
            // Headers.Add throws if the header is already present, so this must run only once per
            // request.
            webRequest.Headers.Add("SITTING_KEY", sittingKey.ToString());
        }
    }
}
