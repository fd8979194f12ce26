/*
 * Describes one transaction field: its name, description, direction, data type, mandatory and
 * omitted flags, and its text value. A field is built from a contract description, from a field
 * XML element, or empty, and AsXElement writes it back with the same element and attribute names
 * the XML constructor reads. Static helpers map the data type, direction and mandatory flag to and
 * from the short codes of the native side. Validate, Format and Parse convert between CLR values
 * and server text, and GetNativeValue is the public entry to Parse.
 */
using ElbeRix.Flow.Connector.M3.Contracts;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Framework.DotNet.Extensions;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ElbeRix.Flow.Connector.M3.Interface
{
    public class M3Field
    {
        /// <summary>
        /// These names are shared by the XML constructor and AsXElement, so renaming one changes
        /// the stored format for both reading and writing.
        /// </summary>
        public const string ELEMENT_TAG = "field";
        public const string NAME_TAG = "name";
        public const string DATA_TYPE_TAG = "dataType";
        public const string MANDATORY_TAG = "mandatory";
        public const string DESCRIPTION_TAG = "description";
        public const string OMITTED_TAG = "omitted";

        /// <summary>
        /// Only a missing description attribute gets this placeholder. Because the placeholder is
        /// not empty, AsXElement later writes it out as a real description attribute.
        /// </summary>
        public const string MISSING_FIELD_DESCRIPTION_TEXT = "<description missing>";

        /// <summary>
        /// A fixed en-US culture makes numeric text use '.' as the decimal separator, whatever the
        /// host culture is.
        /// </summary>
        private readonly CultureInfo cultureInfo = new CultureInfo("en-US");

        public string Name;
        public string Description;
        public M3FieldUtil.FieldDirection Direction;
        /// <summary>
        /// These are fields, not properties, which lets the XML constructor pass Type as the out
        /// argument of Enum.TryParse; a property could not be passed that way.
        /// </summary>
        public M3FieldUtil.FieldDataType Type;
        public bool Mandatory;
        public bool Omitted;

        public static M3Field FromContract(M3FieldDescription contractField)
        {
            // Omitted is always false for contract fields, and the value is taken straight from
            // the contract.
            return new M3Field()
            {
                Name = contractField.Name,
                Value = contractField.Value,
                Type = contractField.DataType,
                Description = contractField.Description,
                Direction = contractField.Direction,
                Mandatory = contractField.IsMandatory,
                Omitted = false,
            };
        }

        public M3Field()
        {
        }

        /// <summary>
        /// The element name and the name attribute are required and throw InvalidDataException when
        /// wrong or missing, while the other attributes are optional.
        /// </summary>
        public M3Field(XElement el)
        {
            if (el.Name.LocalName != ELEMENT_TAG)
                throw new InvalidDataException(string.Format("Expected a {0}, but got a {1}", ELEMENT_TAG, el.Name.LocalName));

            XAttribute attribute = el.Attribute(NAME_TAG);
            if (attribute == null)
                throw new InvalidDataException(string.Format("Field element is missing the '{0}' attribute", NAME_TAG));
            this.Name = attribute.Value;

            // Enum.TryParse is called without ignoreCase, so the match is case-sensitive: "Number"
            // is accepted but "number" throws.
            XAttribute type = el.Attribute(DATA_TYPE_TAG);
            // A missing dataType defaults to String, but a present, invalid value throws.
            if (type != null && !Enum.TryParse(type.Value, out this.Type))
                throw new InvalidDataException(string.Format("Field attribute '{0}' has an invalid value: '{1}'", DATA_TYPE_TAG, type.Value));
            else if (type == null)
                this.Type = M3FieldUtil.FieldDataType.String;

            Mandatory = el.GetAttributeValueOrTypeDefault<bool>(MANDATORY_TAG);
            Description = el.GetAttributeValueOrNull(DESCRIPTION_TAG) ?? MISSING_FIELD_DESCRIPTION_TEXT;
            Omitted = el.GetAttributeValueOrTypeDefault<bool>(OMITTED_TAG);

            // A CDATA child keeps its value untrimmed; plain element text is trimmed.
            XElement cdata = el.Elements().FirstOrDefault(e => e.NodeType == System.Xml.XmlNodeType.CDATA);
            this.Value = cdata?.Value ?? el.Value.Trim();
        }

        public string Value { get; set; }

        /// <summary>
        /// The field NAME, but with only alphanumeric and underscores (non-AZ becomes underscore). Mostly used for flow component variables.
        /// </summary>
        public string VariableName
        {
            get
            {
                // A leading digit gets an underscore prefix. For example, "1ITNO" becomes
                // "_1ITNO", and "A-B.C" becomes "A_B_C". An empty Name would throw here.
                string name = Name ?? "NONAME";
                if (char.IsDigit(name[0]))
                    name = $"_{name}";

                // The + makes each run of disallowed characters collapse to one underscore, so
                // "A--B" becomes "A_B". The underscore prefix added above is itself allowed and
                // stays.
                return Regex.Replace(name, "[^0-9a-zA-Z_]+", "_");
            }
        }

        public XElement AsXElement
        {
            get
            {
                // The value is always written as CDATA so that the reader above can restore it
                // without trimming.
                XElement element = new XElement(ELEMENT_TAG,
                    new XAttribute(NAME_TAG, Name),
                    new XCData(Value ?? string.Empty)
                );

                // Only values that differ from the defaults are written out, which matches the
                // defaults the XElement constructor applies.
                if (Type != M3FieldUtil.FieldDataType.String)
                    element.Add(new XAttribute(DATA_TYPE_TAG, Type));
                if (Mandatory)
                    element.Add(new XAttribute(MANDATORY_TAG, Mandatory));
                if (!string.IsNullOrEmpty(Description))
                    element.Add(new XAttribute(DESCRIPTION_TAG, Description));
                if (Omitted)
                    element.Add(new XAttribute(OMITTED_TAG, Omitted));

                return element;
            }
        }

        /// <summary>
        /// String concatenation treats null as empty, so a field with no description prints as
        /// "NAME - ".
        /// </summary>
        public override string ToString()
        {
            return Name + " - " + Description;
        }

        #region Native conversions

        /// <summary>
        /// This is the inverse of GetDataType for all three types, so a code written here and read
        /// back gives the same type. Any other enum value throws.
        /// </summary>
        public static char GetNativeDataType(M3FieldUtil.FieldDataType type)
        {
            switch(type)
            {
                case M3FieldUtil.FieldDataType.String:
                    return 'A';
                case M3FieldUtil.FieldDataType.DateTime:
                    return 'D';
                case M3FieldUtil.FieldDataType.Number:
                    return 'N';
                default:
                    throw new Exception(string.Format("Unknown field data type: {0}", type));
            }
        }

        /// <summary>
        /// Null, empty or whitespace-only text throws, and the message names the field so the
        /// failing field can be found.
        /// </summary>
        public static M3FieldUtil.FieldDataType GetDataType(string nativeType, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(nativeType))
            {
                throw new System.Exception("Missing data type [" + fieldName + "]");
            }

            // Only the first character is checked, so for example "N15" maps to Number.
            switch(nativeType[0])
            {
                case 'A':
                    return M3FieldUtil.FieldDataType.String;
                case 'D':
                    return M3FieldUtil.FieldDataType.DateTime;
                case 'N':
                    return M3FieldUtil.FieldDataType.Number;
                default:
                    throw new Exception(string.Format("Unknown field native data type: {0}", nativeType));
            }
        }

        /// <summary>
        /// Validates the value against the field. Throws exception on failure.
        /// </summary>
        internal void Validate(object value)
        {
            // Null passes for every type, so a missing value is never rejected here.
            if (value == null)
                return;

            // The CLR short type name is compared with the enum name. A string matches String and
            // a DateTime matches DateTime because the names are the same. No CLR type is named
            // Number, so numbers depend on the numeric check that follows.
            Type givenType = value.GetType();

            // equal type
            if (givenType.Name == Type.ToString())
                return;

            // a number may be given as any numeric type
            if (Type == M3FieldUtil.FieldDataType.Number && ( value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal ))
                return;

            // Any other pairing throws. For example, an int for a String field fails, and so does
            // the text "123" for a Number field.
            throw new Exception(string.Format("Field validation failed, expected {0}, got {1}", Type, givenType.Name));
        }

        /// <summary>
        /// Turns a value into the text sent for this field. The String case calls ToString, which
        /// follows the host culture for non-string values, while the Number case uses the fixed
        /// en-US culture.
        /// </summary>
        internal string Format(object value)
        {
            switch (Type)
            {
                case M3FieldUtil.FieldDataType.String:
                    return value.ToString();
                // The value is unboxed as DateTime, so any other type, including a date string,
                // throws InvalidCastException here.
                case M3FieldUtil.FieldDataType.DateTime:
                    // DateTimes are sent as 14 digits. For example, 5 Mar 2024 14:07:09 becomes
                    // "20240305140709".
                    return string.Format("{0:yyyyMMddHHmmss}", (DateTime)value);
                case M3FieldUtil.FieldDataType.Number:
                    // Whole numbers are sent without decimals. For example, 12.0 becomes "12" and
                    // 12.5 stays "12.5".
                    bool isInteger = IsInteger(Convert.ToDecimal(value, cultureInfo));
                    return isInteger ? Convert.ToInt64(value).ToString() : Convert.ToDecimal(value, cultureInfo).ToString(cultureInfo);
                default:
                    throw new Exception(string.Format("Unknown type: {0}", Type));
            }
        }

        /// <summary>
        /// Turns server text or another value into this field's native type. Null gives null for
        /// every type.
        /// </summary>
        internal object Parse(object value)
        {
            if (value == null)
                return null;

            switch (Type)
            {
                case M3FieldUtil.FieldDataType.String:
                    return value.ToString();
                case M3FieldUtil.FieldDataType.DateTime:
                    {
                        string str = value.ToString();
                        if (string.IsNullOrEmpty(str))
                            return null;

                        // Length picks the pattern family, with each compact form paired with its
                        // dashed form, e.g. "20240305" (8) and "2024-03-05" (10).
                        if (str.Length == 12 || str.Length == 16)
                        {
                            if (DateTime.TryParseExact(str, "yyyyMMddHHmm", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime dt))
                                return dt;

                            // A dashed value of the same length fails the compact pattern and is
                            // caught here. For example, "2024-03-05 14:07" has 16 characters and
                            // parses as a local time in the current culture.
                            if (DateTime.TryParseExact(str, "yyyy-MM-dd HH:mm", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt))
                                return dt;
                        }
                        else if (str.Length == 8 || str.Length == 10)
                        {
                            if (DateTime.TryParseExact(str, "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime dt))
                                return dt;

                            if (DateTime.TryParseExact(str, "yyyy-MM-dd", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt))
                                return dt;
                        }
                        else if (str.Length == 14 || str.Length == 19)
                        {
                            if (DateTime.TryParseExact(str, "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out DateTime dt))
                                return dt;

                            if (DateTime.TryParseExact(str, "yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt))
                                return dt;
                        }
                        // This is reached by text of any other length, and by text of a matching
                        // length that fits neither pattern, such as "2024/03/05".
                        throw new Exception(string.Format("Unable to convert the value '{0}' to a date, it should be in the format yyyyMMdd[HHmm[ss]] or yyyy-MM-dd [HH:mm[:ss]]", str));
                    }
                case M3FieldUtil.FieldDataType.Number:
                    // Blank numeric text becomes 0, not null.
                    if (String.IsNullOrWhiteSpace(value.ToString()))
                        return 0;
                    // The text is parsed with en-US, so "12.5" gives 12.5, while a comma is read
                    // as a thousands separator, not a decimal point. The blank case above returns
                    // an int 0, while every other number comes back as a decimal.
                    decimal dec = Convert.ToDecimal(value.ToString(), cultureInfo);
                    // Whole values come back without decimals and others as they are.
                    return IsInteger(dec) ? decimal.Truncate(dec) : dec;
                default:
                    throw new Exception(string.Format("Unknown type: {0}", Type));
            }
        }

        /// <summary>
        /// The distance is measured from the truncated value. So 12.00000005 counts as whole and
        /// Format sends "12", but 11.99999995 is 0.99999995 above 11 and stays fractional.
        /// </summary>
        private static bool IsInteger(decimal value)
        {
            // The tolerance treats values within 1e-7 of a whole number as integers.
            return Math.Abs(value - decimal.Truncate(value)) < 0.0000001M;
        }

        /// <summary>
        /// The single value query calls this on reader output to get the typed value it wraps.
        /// </summary>
        public object GetNativeValue(object value)
        {
            return Parse(value);
        }

        #endregion

        /// <summary>
        /// Writes "1" or "0", and GetMandatory reads both back to the same flag.
        /// </summary>
        public static string GetNativeMandatory(bool mandatory)
        {
            if (mandatory)
                return "1";
            else
                return "0";
        }

        public static bool GetMandatory(string nativeMandatory)
        {
            switch (nativeMandatory)
            {
                case "1":
                    return true;
                case "0":
                // Empty is accepted as false alongside "0", but GetNativeMandatory never writes an
                // empty value.
                case "":
                    return false;
                default:
                    throw new InvalidDataException(string.Format("Invalid Mandatory property, got '{0}' but expected '1' or ''", nativeMandatory));
            }
        }
        /// <summary>
        /// As in GetDataType, only the first character counts, so "Input" and "I" both give Input.
        /// Blank text throws with the field name.
        /// </summary>
        public static M3FieldUtil.FieldDirection GetDirection(string nativeDirection, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(nativeDirection))
            {
                throw new Exception("Missing field direction [" + fieldName + "]");
            }
            else switch (nativeDirection[0])
            {
                case 'I':
                    return M3FieldUtil.FieldDirection.Input;
                case 'O':
                    return M3FieldUtil.FieldDirection.Output;
                default:
                    throw new Exception(string.Format("Unknown field direction: {0}", nativeDirection));
            }
        }

        /// <summary>
        /// This is the inverse of GetDirection, so its one-letter output reads back to the same
        /// direction, and any other enum value throws.
        /// </summary>
        public static string GetNativeDirection(M3FieldUtil.FieldDirection direction)
        {
            switch (direction)
            {
                case M3FieldUtil.FieldDirection.Input:
                    return "I";
                case M3FieldUtil.FieldDirection.Output:
                    return "O";
                default:
                    throw new Exception(string.Format("Unknown field direction: {0}", direction));
            }
        }
    }
}
