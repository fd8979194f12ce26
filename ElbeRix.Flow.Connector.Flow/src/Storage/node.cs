/*
 * A node with an integer id, a title and an optional parent id.
 */
namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class Node
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int? ParentId { get; set; }

    }
}
