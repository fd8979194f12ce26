using P6WSStubs.Ws.P6.ActivityCodeType;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents activity code type object and it provides methods to perform operations on activity code type and related objects.
    /// </summary>
    public class P6ActivityCodeType
    {
        /// <summary>
        /// Initializes a new instance of the P6ActivityCodeType class.
        /// </summary>
        /// <param name="act">An activity code type object</param>
        public P6ActivityCodeType(ActivityCodeType act)
        {
            // Only ObjectId and Name are copied. Every other field of the service record is
            // dropped. A null record makes Assign throw.
            Helper.Assign(this, act);
        }

        /// <summary>
        /// Activity code type object ID
        /// </summary>
        public int ObjectId { get; set; }

        /// <summary>
        /// Activity code type name
        /// </summary>
        public string Name { get; set; }
    }
}
