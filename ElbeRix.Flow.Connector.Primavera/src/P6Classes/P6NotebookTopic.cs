using System;

using P6WSStubs.Ws.P6.NotebookTopic;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents notebook topic object and it provides methods to perform operations on notebook topic and related objects.
    /// </summary>
    public class P6NotebookTopic
    {
        /// <summary>
        /// Initializes a new instance of the P6NotebookTopic class.
        /// </summary>
        /// <param name="nt">Notebook topic object</param>
        public P6NotebookTopic(NotebookTopic nt)
        {
            // Only creation data, name and object ID are copied from the topic record. A null
            // topic makes Assign throw.
            Helper.Assign(this, nt);
        }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Create user
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// Notebook topic name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Notebook topic object ID
        /// </summary>
        public int ObjectId { get; set; }
    }
}
