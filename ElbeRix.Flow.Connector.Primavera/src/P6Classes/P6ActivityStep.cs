using System;

using P6WSStubs.Ws.P6.ActivityStep;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity step object and it provides methods to perform operations on activity step and related objects.
    /// </summary>
    public class P6ActivityStep
    {
        /// <summary>
        /// Initializes a new instance of P6ActivityStep class.
        /// </summary>
        /// <param name="step">An activity step object</param>
        public P6ActivityStep(ActivityStep step)
        {
            // Properties are copied by name from the step record. A source field with no
            // counterpart here is ignored. A null step makes Assign throw.
            Helper.Assign(this, step);
        }

        /// <summary>
        /// Activity object ID
        /// </summary>
        public int ActivityObjectId { get; set; }

        /// <summary>
        /// Activity ID
        /// </summary>
        public string ActivityId { get; set; }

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
        /// Is completed
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Activity step object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Percent complete
        /// </summary>
        public double? PercentComplete { get; set; }

        /// <summary>
        /// Project ID
        /// </summary>
        public string ProjectId { get; set; }

        /// <summary>
        /// Project object ID
        /// </summary>
        public int ProjectObjectId { get; set; }

        /// <summary>
        /// Weight percentage
        /// </summary>
        public double? WeightPercent { get; set; }

        /// <summary>
        /// Weight
        /// </summary>
        public double Weight { get; set; }
    }
}
