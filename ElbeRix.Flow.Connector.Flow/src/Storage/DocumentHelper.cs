/*
 * Pairs an integer node id with a string document id.
 */
namespace ElbeRix.Flow.Connector.Flow.Storage
{  
    public class DocumentHelper {       

        public int NodeId { get; set; }
        public string  DocumentId { get; set; }       
    }
}
