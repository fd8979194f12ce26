using System;

using P6WSStubs.Ws.P6.ActivityCode;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity code object and it provides methods to perform operations on activity code and related objects.
    /// </summary>
    public class P6ActivityCode
    {
        /// <summary>
        /// Initializes a new instance of the P6ActivityCode class.
        /// </summary>
        /// <param name="ac">An activity code object</param>
        public P6ActivityCode(ActivityCode ac)
        {
            // Fields with matching names are copied from the web-service record. Any enum-typed
            // source field arrives as its name. A null record makes Assign throw.
            Helper.Assign(this, ac);
        }

        /// <summary>
        /// Code type name
        /// </summary>
        public string CodeTypeName { get; set; }

        /// <summary>
        /// Code type object ID
        /// </summary>
        public int CodeTypeObjectId { get; set; }

        /// <summary>
        /// Code value
        /// </summary>
        public string CodeValue { get; set; }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Create user
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Activity code object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Activity code parent object ID
        /// </summary>
        public int? ParentObjectId { get; set; }

        /// <summary>
        /// Project object ID
        /// </summary>
        public int? ProjectObjectId { get; set; }

        /// <summary>
        /// Sequence number
        /// </summary>
        public int SequenceNumber { get; set; }
    }
}
