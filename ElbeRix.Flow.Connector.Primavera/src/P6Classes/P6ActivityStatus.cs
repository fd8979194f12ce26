using System.Collections.Generic;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Class provides methods for manipulating with activity statuses.
    /// </summary>
    public class P6ActivityStatus
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Value of status</param>
        /// <param name="name">Name of status</param>
        public P6ActivityStatus(string value, string name)
        {
            // Both values are kept exactly as given; nothing is checked.
            StatusValue = value;
            StatusName = name;
        }

        /// <summary>
        /// Name of activity status
        /// </summary>
        public string StatusName { get; set; }

        /// <summary>
        /// Value of activity status
        /// </summary>
        public string StatusValue { get; set; }

        /// <summary>
        /// Gets predefined activity statuses.
        /// </summary>
        /// <returns>Returns activity statuses</returns>
        internal static List<P6ActivityStatus> GetAll()
        {
            // "-1" is the option that shows every status, and the others follow in order. A new
            // list is built on each call, so callers may change it freely.
            var statusList = new List<P6ActivityStatus>
            {
                new P6ActivityStatus("-1", "Show All"),
                new P6ActivityStatus("0", "Not Started"),
                new P6ActivityStatus("1", "In Progress"),
                new P6ActivityStatus("2", "Completed"),
            };

            return statusList;
        }
    }
}
