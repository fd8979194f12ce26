/*
 * POST /tree request with an optional, nullable node Id and a list of role paths.
 */
using System.Collections.Generic;
using NServiceKit.ServiceHost;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/tree", "POST")]
    public class TreeNodeRequest
    {
        public int? Id { get; set; }

        public List<string> RolePaths { get; set; }
    }
}
