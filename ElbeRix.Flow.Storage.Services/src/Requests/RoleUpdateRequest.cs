/*
 * POST /role request pairing one role path with a list of node ids.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Storage.Services.Entities;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/role", "POST")]
    public class RoleUpdateRequest
    {
        public string RolePath { get; set; }

        public List<int> NodeIds { get; set; }
    }
}
