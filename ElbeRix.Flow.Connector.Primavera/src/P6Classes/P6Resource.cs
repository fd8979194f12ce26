using System;

using P6WSStubs.Ws.P6.Resource;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents resource object and it provides methods to perform operations on resource and related objects.
    /// </summary>
    public class P6Resource
    {
        /// <summary>
        /// Initializes a new instance of the P6Resource class.
        /// </summary>
        /// <param name="r">A resource object</param>
        public P6Resource(Resource r)
        {
            // Properties are copied by name from the resource record. UserObjectId stays null when
            // the source provides no value.
            Helper.Assign(this, r);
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
        /// Resource ID
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Resource name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Resource object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Resource title
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// User name
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// User object ID
        /// </summary>
        public int? UserObjectId { get; set; }
    }
}
