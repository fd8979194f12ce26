/*
 * Selects which miscellaneous operation a MiscOperationRequestMessage asks a connector service to
 * perform.
 */
using System;
using System.Collections.Generic;

namespace Elberix.Connector.Shared.Misc
{
    public enum MiscOperation
    {
        GetTaskUI,
        GetManagementUI,
        MigrateTask,
        Ping,
        TestCredentials,
        GET_SERVICE_STATUS
    }
}
