using System;

using P6WSStubs.Ws.P6.ActivityOwner;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity owner object and it provides methods to perform operations on activity owner and related objects.
    /// </summary>
    public class P6ActivityOwner
    {
        /// <summary>
        /// Initializes a new instance of the P6ActivityOwner class.
        /// </summary>
        /// <param name="ao">An activity owner object</param>
        public P6ActivityOwner(ActivityOwner ao)
        {
            // Only the listed IDs and the creation data are copied. A null owner record makes
            // Assign throw.
            Helper.Assign(this, ao);
        }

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
        /// Project object ID
        /// </summary>
        public int ProjectObjectId { get; set; }

        /// <summary>
        /// User object ID
        /// </summary>
        public int UserObjectId { get; set; }
    }
}
