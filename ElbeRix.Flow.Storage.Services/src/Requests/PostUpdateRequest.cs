/*
 * Body of PUT /updatepost: the post's id and text fields, an optional expiration date, and an
 * attached document whose Content carries the file bytes.
 */
using System;
using ElbeRix.Flow.Storage.Services.Models;
using NServiceKit.ServiceHost;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/updatepost", "PUT")]
    public class PostUpdateRequest
    {
        public int Id { get; set; }
        
        public string Title { get; set; }
        
        public string Link { get; set; }
        
        public string BodyTitle { get; set; }
        
        public string Description { get; set; }
        
        public DateTime? ExpirationDate { get; set; }

        public DocumentResponse Document { get; set; }
    }
}
