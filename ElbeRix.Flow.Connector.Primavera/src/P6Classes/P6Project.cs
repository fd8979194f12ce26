using System;

using P6WSStubs.Ws.P6.Project;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents project object and it provides methods to perform operations on projects and related objects.
    /// </summary>
    public class P6Project
    {
        /// <summary>
        /// Initializes a new instance of the P6Project class.
        /// </summary>
        /// <param name="p">A project object</param>
        public P6Project(Project p)
        {
            // Properties are copied by name. If a source Status or RiskLevel is an enum, it
            // arrives as its name because those targets are strings. A null project makes Assign
            // throw.
            Helper.Assign(this, p);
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
        /// Description
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// ID of the project
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// Name of the project
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Object ID of the project
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Parent EPS object ID
        /// </summary>
        public int ParentEPSObjectId { get; set; }

        /// <summary>
        /// Risk level
        /// </summary>
        public string RiskLevel { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// Activity Percent Complete Based On Activity Steps property, although we can use generic object here, for the simplicity we the boolean value here.
        /// </summary>
        public bool ActivityPercentCompleteBasedOnActivitySteps { get; set; }
    }
}
