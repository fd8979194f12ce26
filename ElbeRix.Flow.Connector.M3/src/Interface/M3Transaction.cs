/*
 * Models an M3 transaction as a name, description, kind and fixed input and output field lists. It
 * converts to and from a transaction XML element. The XElement constructor reads what AsXElement
 * writes, so a description can be saved and loaded again. ParseType maps the native one-letter
 * codes onto this class's own nested TransactionType.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using static System.Linq.Enumerable;

using ElbeRix.Framework.DotNet.Extensions;
using System.IO;

namespace ElbeRix.Flow.Connector.M3.Interface
{
    public class M3Transaction
    {
        public enum TransactionType
        {
            Single,
            Multiple,
            Update,
            Insert
        }

        #region TRANSACTION_XML_ELEMENT_NAMES

        public const string ELEMENT_TAG = "transaction";
        public const string NAME_TAG = "name";
        public const string TYPE_TAG = "type";
        public const string DESCRIPTION_TAG = "description";
        public const string OUTPUT_FIELDS_TAG = "outputFields";
        public const string FIELD_TAG = "field";
        public const string INPUT_FIELDS_TAG = "inputFields";
        #endregion

        public TransactionType Type;


        readonly M3Field[] inputFields;
        readonly M3Field[] outputFields;

        public M3Transaction()
        {

        }

        public M3Transaction(XElement transactionEl)
        {
            // The element name is checked before anything else, so a wrong element fails before
            // any attribute is read.
            if (transactionEl.Name.LocalName != ELEMENT_TAG)
                throw new InvalidDataException(string.Format("Expected a '{0}' element, got '{1}'", ELEMENT_TAG, transactionEl.Name.LocalName));
            Name = transactionEl.GetAttributeValueOrThrow(NAME_TAG);
            // The enum name is matched without regard to case, as written by AsXElement. Text that
            // does not parse leaves Type at Single, the enum's default.
            Enum.TryParse(transactionEl.GetAttributeValueOrThrow(TYPE_TAG), true, out Type);
            Description = transactionEl.GetAttributeValueOrThrow(DESCRIPTION_TAG);
            // A missing outputFields or inputFields element gives an empty array instead of null.
            outputFields = transactionEl.Element(OUTPUT_FIELDS_TAG)?.Elements(FIELD_TAG).Select(el => new M3Field(el)).ToArray() ?? new M3Field[] { };
            inputFields = transactionEl.Element(INPUT_FIELDS_TAG)?.Elements(FIELD_TAG).Select(el => new M3Field(el)).ToArray() ?? new M3Field[] { };
        }

        public M3Transaction(string identifier, string description, TransactionType type, M3Field[] inputFields, M3Field[] outputFields)
        {
            Name = identifier;
            Description = description;
            Type = type;
            this.outputFields = outputFields;
            this.inputFields = inputFields;
        }

        public string Name { get; set; }
        public string Description { get; set; }
        public IReadOnlyList<M3Field> InputFields => this.inputFields;
        public IReadOnlyList<M3Field> OutputFields => this.outputFields;

        /// <summary>
        /// Fields are written as nested field elements, outputs before inputs. The reader finds
        /// each group by element name, so the order does not matter for a round trip.
        /// </summary>
        public XElement AsXElement => new XElement(ELEMENT_TAG,
            new XAttribute(NAME_TAG, Name),
            new XAttribute(DESCRIPTION_TAG, Description),
            new XAttribute(TYPE_TAG, Type),
            new XElement(OUTPUT_FIELDS_TAG, OutputFields.Select(f => f.AsXElement)),
            new XElement(INPUT_FIELDS_TAG, InputFields.Select(f => f.AsXElement)));


        /// <summary>
        /// A blank description drops the " - " separator, so Name "X" with Description "" gives
        /// "X". A whitespace-only description is still appended after the name.
        /// </summary>
        public override string ToString() => string.Format("{0}{1}{2}", Name, string.IsNullOrWhiteSpace(Description) ? "" : " - ", Description);

        public static TransactionType ParseType(string nativeType)
        {
            // Matching is exact and case-sensitive, and any other code, null included, throws
            // InvalidDataException.
            switch (nativeType)
            {
                case "S":
                    return TransactionType.Single;
                case "I":
                    return TransactionType.Insert;
                case "M":
                    return TransactionType.Multiple;
                case "U":
                    return TransactionType.Update;
                default:
                    throw new InvalidDataException(string.Format("The transaction type '{0}' is unknown.", nativeType));
            }
        }
    }
}
