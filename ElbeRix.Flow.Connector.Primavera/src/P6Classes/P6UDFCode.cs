using System;

using P6WSStubs.Ws.P6.UDFCode;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// Represents user defined field code object and it provides methods to perform operations on user defined field code and related objects.
    /// </summary>
    public class P6UDFCode
    {
        /// <summary>
        /// Initializes a new instance of the P6UDFCode class.
        /// </summary>
        /// <param name="code">An user defined field code object</param>
        public P6UDFCode(UDFCode code)
        {
            // Properties are copied by name from the code record. A null code makes Assign throw.
            Helper.Assign(this, code);
        }

        /// <summary>
        /// Code type object ID
        /// </summary>
        public int CodeTypeObjectId { get; set; }

        /// <summary>
        /// Code type title
        /// </summary>
        public string CodeTypeTitle { get; set; }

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
        /// User defined field code object ID
        /// </summary>
        public int ObjectId { get; set; }
    }
}
