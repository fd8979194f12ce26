using System;
using P6WSStubs.Ws.P6.UDFValue;

namespace ElbeRix.Flow.Connector.Primavera.P6Classes
{
    /// <summary>
    /// This is a plain copy of one user-defined field value. Which typed member (Text, Integer,
    /// Double, Cost or the dates) holds data depends on the field's type.
    /// </summary>
    public class P6UDFValue
    {
        /// <summary>
        /// Initializes a new instance of the P6UDFValue class.
        /// </summary>
        /// <param name="val">A user defined field value</param>
        public P6UDFValue(UDFValue val)
        {
            // Properties are copied by name. The value members that the source does not set stay
            // null.
            Helper.Assign(this, val);
        }

        /// <summary>
        /// Gets or sets code value.
        /// </summary>
        public string CodeValue { get; set; }

        /// <summary>
        /// Gets or sets cost.
        /// </summary>
        public double? Cost { get; set; }

        /// <summary>
        /// Gets or sets created date.
        /// </summary>
        public DateTime? CreateDate { get; set; }

        /// <summary>
        /// Gets or sets created user.
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// Gets or sets description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets double value.
        /// </summary>
        public double? Double { get; set; }

        /// <summary>
        /// Gets or sets start date.
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// Gets or sets finish date.
        /// </summary>
        public DateTime? FinishDate { get; set; }

        /// <summary>
        /// Gets or sets foreign object ID.
        /// </summary>
        public int ForeignObjectId { get; set; }

        /// <summary>
        /// Gets or sets integer value
        /// </summary>
        public int? Integer { get; set; }

        /// <summary>
        /// Gets or sets text value.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets UDF code object ID
        /// </summary>
        public int? UDFCodeObjectId { get; set; }

        /// <summary>
        /// Gets or sets UDF type object ID
        /// </summary>
        public int UDFTypeObjectId { get; set; }

        /// <summary>
        /// Gets or sets UDF type title.
        /// </summary>
        public string UDFTypeTitle { get; set; }
    }
}
