/*
 * Names three scopes for a shared custom property: Global 0, Environment 1, User 2.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public enum SharedCustomPropertyScope
    {
        Global,
        Environment,
        User
    }
}
