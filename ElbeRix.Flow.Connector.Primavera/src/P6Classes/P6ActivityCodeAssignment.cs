using System;

using P6WSStubs.Ws.P6.ActivityCodeAssignment;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity code assignment object and it provides methods to perform operations on activity code assignments and related objects.
    /// </summary>
    public class P6ActivityCodeAssignment
    {
        /// <summary>
        /// Initializes a new instance of the P6ActivityCodeAssignment class.
        /// </summary>
        /// <param name="aca">An activity code assignment object</param>
        public P6ActivityCodeAssignment(ActivityCodeAssignment aca)
        {
            // Only properties with the same name in the service record are filled. The others keep
            // their defaults, such as 0 or null. ActivityCodeDescription is what the activity
            // constructor reads as the responsible person.
            Helper.Assign(this, aca);
        }

        /// <summary>
        /// Activity code description
        /// </summary>
        public string ActivityCodeDescription { get; set; }

        /// <summary>
        /// Activity code object ID
        /// </summary>
        public int ActivityCodeObjectId { get; set; }

        /// <summary>
        /// Activity code type name
        /// </summary>
        public string ActivityCodeTypeName { get; set; }

        /// <summary>
        /// Activity code type object ID
        /// </summary>
        public int ActivityCodeTypeObjectId { get; set; }

        /// <summary>
        /// Activity code value
        /// </summary>
        public string ActivityCodeValue { get; set; }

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
        /// Project ID
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Project object ID
        /// </summary>
        public int? ProjectObjectId { get; set; }
    }
}
