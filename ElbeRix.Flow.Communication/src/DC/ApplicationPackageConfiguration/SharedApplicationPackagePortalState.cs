/*
 * Three portal states in order: Alive 0, NoPortalTabs 1, SitingDead 2.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.ApplicationPackageConfiguration
{
    public enum SharedApplicationPackagePortalState
    {
        Alive,
        NoPortalTabs,
        SitingDead
    }
}
