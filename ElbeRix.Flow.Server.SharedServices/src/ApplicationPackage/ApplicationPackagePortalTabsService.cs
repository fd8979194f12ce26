/*
 * Reads, exports and imports, through IPortalCaller, the portal tabs that an application package
 * refers to by tab code. The configured portal tab address acts as a switch: without it, IsAlive
 * reports false without calling the portal, so ImportPortalTabs does nothing and GetPortalState
 * treats the portal as unavailable. The read, export and import methods wrap any failure in a new
 * Exception that carries a short message and the original as its inner exception. IsAlive instead
 * swallows failures and returns false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.DC.ApplicationPackage;
using ElbeRix.Portal.Interop;

namespace ElbeRix.Flow.Server.SharedServices.ApplicationPackage;

public class ApplicationPackagePortalTabsService : IApplicationPackagePortalTabsService
{
    private readonly IWorkflowSource _workflowSource;
    private readonly IFlowServerObjectSource _flowServerObjectSource;
    private readonly string _flowPortalTabAddress;
    private readonly IPortalCaller _portalCaller;

    public ApplicationPackagePortalTabsService(IWorkflowSource workflowSource,
        IFlowServerObjectSource flowServerObjectSource, string flowPortalTabAddress, IPortalCaller portalCaller)
    {
        _workflowSource = workflowSource;
        _flowServerObjectSource = flowServerObjectSource;
        _flowPortalTabAddress = flowPortalTabAddress;
        _portalCaller = portalCaller;
    }
    
    /// <summary>
    /// Returns false when no address is configured or when the portal call throws; otherwise it
    /// returns the portal's answer for the sitting's key.
    /// </summary>
    public virtual bool IsAlive(ServerSitting sitting)
    {
        var isAlive = false;
        if (!string.IsNullOrEmpty(_flowPortalTabAddress))
        {
            try
            {
                isAlive = _portalCaller.IsAlive(sitting.SittingKey);
            }
            catch
            {
                return false;
            }
        }

        return isAlive;
    }

    public virtual IEnumerable<TabBaseViewModel> GetPortalTabs(ServerSitting sitting, List<Guid> tabsCodes)
    {
        try {
            // A null code list is treated as empty. An empty list or a null sitting returns an
            // empty result without calling the portal.
            if (tabsCodes == null)
            {
                tabsCodes = new List<Guid>();
            }
            if (sitting == null || !tabsCodes.Any())
            {
                return new List<TabBaseViewModel>();
            }
            return _portalCaller.GetPortalTabsByCodes(tabsCodes, sitting.SittingKey);
        } 
        catch (Exception ex)
        {
            throw new Exception("GetPortalTabs by ids exception", ex);
        }
    }

    public virtual IEnumerable<TabBaseViewModel> GetPortalTabs(ServerSitting sitting)
    {
        try {
            if (sitting == null)
            {
                return new List<TabBaseViewModel>();
            }
            return _portalCaller.GetPortalTabs(sitting.SittingKey);
        } 
        catch (Exception ex)
        {
            throw new Exception("GetPortalTabs exception", ex);
        }
    }
    
    public virtual ExportViewModel ExportPortalTabs(ServerSitting sitting, ServerApplicationPackage appPackageOrNull)
    {
        try {
            if (sitting == null)
            {
                return null;
            }

            // Returns null, not an empty model, when there is no sitting or the package has no tab
            // codes.
            List<Guid> tabsCodes = appPackageOrNull?.PortalTabsCodes ?? new List<Guid>();
            if (!tabsCodes.Any())
            {
                return null;
            }

            // Tab codes are first resolved to portal tabs, so that their Ids, not the codes, are
            // passed to the export call.
            var portalTabs = GetPortalTabs(sitting, tabsCodes);
            var tabsIds = portalTabs?.Select(t => t.Id);
            return _portalCaller.ExportPortalTabs(tabsIds, sitting.SittingKey);
        } 
        catch (Exception ex)
        {
            throw new Exception("ExportPortalTabs exception", ex);
        }
    }
    
    public void ImportPortalTabs(ServerSitting sitting, ServerApplicationPackageFile sharedApplicationPackageFile)
    {
        try {
            if (sitting == null)
            {
                return;
            }
            // Import is skipped when the package has no tab codes or the portal is not alive,
            // which leaves PortalTabsCodes unchanged.
            if (!(sharedApplicationPackageFile?.ServerApplicationPackage?.PortalTabsCodes?.Any() ?? false) || !IsAlive(sitting))
            {
                return;
            }
            var importedTabCodes = _portalCaller.ImportPortalTabs(sitting.SittingKey, sharedApplicationPackageFile?.PortalTabsJson,
                sharedApplicationPackageFile?.ImportConnectorsMapping);
            // From here on, the package refers to the codes the portal assigned to the imported
            // tabs, replacing the codes that came in the file.
            sharedApplicationPackageFile.ServerApplicationPackage.PortalTabsCodes = importedTabCodes.NewTabCodes;
        } 
        catch (Exception ex)
        {
            throw new Exception("ImportPortalTabs exception", ex);
        }
    }
    
    public List<Guid> GetVersionsIdentifiersForExportedPortalTabs(ExportViewModel exportedPortalTabs)
    {
        if (exportedPortalTabs == null)
        {
            return new List<Guid>();
        }

        // Workflow identities in the export are mapped to workflow headers, the headers' Version
        // values to flow server object versions, and those versions to their identifiers.
        var headers = _workflowSource.GetSharedWorkflowHeadersByIdentities(exportedPortalTabs.Workflows ?? new List<Guid>());
        return _flowServerObjectSource.GetFlowServerObjectVersionsByIds(headers.Select(h => h.Version), false).Select(v => v.VersionIdentifier).ToList();
    }

    public SharedApplicationPackagePortalState GetPortalState(ServerSitting sitting, List<Guid> tabsCodes)
    {
        // A live portal wins, so a live sitting gives Alive even when there are no tab codes.
        // Otherwise, null or empty codes give NoPortalTabs and any codes give SitingDead.
        if (IsAlive(sitting))
        {
            return SharedApplicationPackagePortalState.Alive;
        }

        if (tabsCodes == null || !tabsCodes.Any())
        {
            return SharedApplicationPackagePortalState.NoPortalTabs;
        }

        return SharedApplicationPackagePortalState.SitingDead;
    }
}
