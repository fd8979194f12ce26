/*
 * Empty non-generic interface with no members, beside its generic counterpart.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.Interfaces
{
    public interface IMenuConfigurationAdminServer
    {
    }
}
