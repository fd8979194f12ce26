/*
 * A node's id and title with an optional ParentId.
 */
namespace ElbeRix.Flow.Storage.Services.Models
{
    public class NodeResponse
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public int? ParentId { get; set; }
    }
}
