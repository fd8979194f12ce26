using System;
using P6WSStubs.Ws.P6.User;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents user object and it provides methods to perform operations on user and related objects.
    /// </summary>
    public class P6User
    {
        /// <summary>
        /// Initializes a new instance of the P6User class.
        /// </summary>
        /// <param name="user">A user object</param>
        public P6User(User user)
        {
            // Properties are copied by name. If the source Status is an enum, it arrives as its
            // name. A null user makes Assign throw.
            Helper.Assign(this, user);
        }

        /// <summary>
        /// Created date
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// The name of the user
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// User object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Personal name of the user
        /// </summary>
        public string PersonalName { get; set; }

        /// <summary>
        /// User status
        /// </summary>
        public string Status { get; set; }
    }
}
