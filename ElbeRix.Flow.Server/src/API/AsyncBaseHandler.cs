/*
 * Non-generic base for the async handlers, holding a server status that is static and so shared by
 * every handler instance and subclass.
 */
using System.Web;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Framework.Diagnostic;
using Newtonsoft.Json;

namespace ElbeRix.Flow.Server.API
{
    public abstract class AsyncBaseHandler : AsyncHttpContextBaseHandler
    {
        protected AsyncBaseHandler()
        {
        }

        protected enum ServerStatus
        {
            Available,
            Archiving
        }

        protected static ServerStatus Status { get; set; }
    }
}
