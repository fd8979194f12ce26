/*
 * Kinds of change a configuration synchronization request can ask for.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Configuration
{
    public enum ConfigurationChange
    {
        AddOrUpdate,
        Add,
        Update,
        Delete
    }
}
