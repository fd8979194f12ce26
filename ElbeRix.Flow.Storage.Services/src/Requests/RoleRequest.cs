/*
 * POST /roles request carrying a single role path.
 */
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/roles", "POST")]
    public class RoleRequest
    {
        public string RolePath { get; set; }
    }
}
