/*
 * Request DTO for GET /post/{Id}; the route segment binds to the integer Id.
 */
using System;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/post/{Id}", "GET")]
    public class PostRequest
    {
        public Int32 Id { get; set; }
    }
}
