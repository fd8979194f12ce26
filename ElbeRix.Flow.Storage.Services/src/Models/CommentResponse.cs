/*
 * Comment data returned to clients: its id, owning post, author name and text.
 */
namespace ElbeRix.Flow.Storage.Services.Models
{
    public class CommentResponse
    {
        public int Id { get; set; }
        
        public string PostId { get; set; }
        
        public string UserName { get; set; }
        
        public string Text { get; set; }
    }
}
