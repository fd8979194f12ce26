using System;

using P6WSStubs.Ws.P6.ActivityNote;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity note object and it provides methods to perform operations on activity not and related objects.
    /// </summary>
    public class P6ActivityNote
    {
        /// <summary>
        /// Initializes a new instance of the P6ActivityNote class.
        /// </summary>
        /// <param name="an">An activity note object</param>
        public P6ActivityNote(ActivityNote an)
        {
            // Properties with matching names are copied from the note record. Unmatched ones stay
            // null or 0, so a missing RawTextNote shows up as null, not as an empty string.
            Helper.Assign(this, an);
        }

        /// <summary>
        /// Activity ID
        /// </summary>
        public string ActivityId { get; set; }

        /// <summary>
        /// Activity name
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        /// Activity object ID
        /// </summary>
        public int ActivityObjectId { get; set; }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Create user
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// Note
        /// </summary>
        public string Note { get; set; }

        /// <summary>
        /// Notebook topic name
        /// </summary>
        public string NotebookTopicName { get; set; }

        /// <summary>
        /// Note object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Raw note in text format
        /// </summary>
        public string RawTextNote { get; set; }

        /// <summary>
        /// Notebook topic object ID
        /// </summary>
        public int NotebookTopicObjectId { get; set; }
    }
}
