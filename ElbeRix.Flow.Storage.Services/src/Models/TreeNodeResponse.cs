/*
 * Tree entry with id, title and whether the node has children.
 */
namespace ElbeRix.Flow.Storage.Services.Models
{
    public class TreeNodeResponse
    {
        public int Id { get; set; }

        public string Title { get; set; }

        public bool HasChildren { get; set; }
    }
}
