using System;

using P6WSStubs.Ws.P6.ResourceAssignment;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents resource assignment object and it provides methods to perform operations on resource assignment and related objects.
    /// </summary>
    public class P6ResourceAssignment
    {
        /// <summary>
        /// Initializes new instance of the P6ResourceAssignment class.
        /// </summary>
        /// <param name="ra">A resource assignment object</param>
        public P6ResourceAssignment(ResourceAssignment ra)
        {
            // Properties are copied by name, including the ActivityObjectIdSpecified flag when the
            // source has a property of that name. A null assignment makes Assign throw.
            Helper.Assign(this, ra);
        }

        /// <summary>
        /// Activity name
        /// </summary>
        public string ActivityName { get; set; }

        /// <summary>
        /// Activity object ID
        /// </summary>
        public int ActivityObjectId { get; set; }

        /// <summary>
        /// Is specified
        /// </summary>
        public bool ActivityObjectIdSpecified { get; set; }

        /// <summary>
        /// Create date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Create user
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// Resource assignment object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Resource ID
        /// </summary>
        public string ResourceId { get; set; }

        /// <summary>
        /// Resource name
        /// </summary>
        public string ResourceName { get; set; }
    }
}
