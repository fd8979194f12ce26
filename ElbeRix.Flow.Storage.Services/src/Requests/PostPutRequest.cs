/*
 * Fields for a new post, read by PostService.AddPost; the embedded DocumentResponse supplies an
 * optional image whose bytes are stored only when non-empty.
 */
using ElbeRix.Flow.Storage.Services.Models;
using NServiceKit.ServiceHost;
using System;

namespace ElbeRix.Flow.Storage.Services.Requests
{
    [Route("/post", "PUT")]
	public class PostPutRequest
	{
		public string Title { get; set; }
        public string Link { get; set; }
        public string BodyTitle { get; set; }
        public string Description { get; set; }
        public DateTime? ExpirationDate { get; set; }
        public DocumentResponse Document { get; set; }
	}
}
