/*
 * Lists the user synchronisation sources. Several names alias one value, such as AD for
 * ActiveDirectory, so a switch cannot give both names their own case.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public enum SharedSyncSource
    {
        None,
        ActiveDirectory,
        AD = ActiveDirectory,
        Active_Directory = ActiveDirectory,
        ActiveDirectoryLDAP = ActiveDirectory,
        AzureActiveDirectory,
        Azure_AD = AzureActiveDirectory,
        ActiveDirectoryGroup,
        ActiveDirectoryUser,
        SynchronizationGrid,
        All,
        SharedSyncSourceCampaign = All
    }
}
