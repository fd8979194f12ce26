/*
 * Converts the single-letter direction and data-type codes of a field into enums and back, and
 * supplies ready-made field descriptors for a fixed set of named fields. The parsing methods look
 * only at the first character of the native string, so the rest of the text is ignored. The
 * InputFields helpers pair a fixed name and type with a value supplied by the caller. The
 * OutputFields members carry a name, type and description but no value, and are set up once, when
 * that nested class is first used.
 */
using System;
using ElbeRix.Flow.Connector.M3.Interface;

namespace ElbeRix.Flow.Connector.M3
{
    public class M3FieldUtil
    {
        /// <summary>
        /// GetDirection produces this enum, and GetNativeDirection turns it back into its
        /// one-letter code.
        /// </summary>
        public enum FieldDirection
        {
            Input,
            Output
        }

        /// <summary>
        /// Each member matches one native letter in GetDataType: A gives String, D gives DateTime
        /// and N gives Number.
        /// </summary>
        public enum FieldDataType
        {
            String,
            DateTime,
            Number
        }

        /// <summary>
        /// Throws when the code is null, empty or whitespace only, and puts the field name in the
        /// message so the bad field can be found. Only the first character counts, so "I" and
        /// "Input" both give Input. A value with a leading space, such as " I", passes the
        /// whitespace check but then fails as an unknown direction.
        /// </summary>
        public static FieldDirection GetDirection(string nativeDirection, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(nativeDirection))
                throw new Exception($"Missing field direction [{fieldName}]");

            switch (nativeDirection[0])
            {
                // The match is case-sensitive, so a lower-case "i" or "o" falls through to the
                // exception.
                case 'I':
                    return FieldDirection.Input;
                case 'O':
                    return FieldDirection.Output;

                default:
                    throw new Exception($"Unknown field direction: {nativeDirection}");
            }
        }

        /// <summary>
        /// Works like GetDirection: the first character picks the type, so "N" and "NUM" both give
        /// Number. These letters are the same ones that the TYPE output field below lists as its
        /// possible values.
        /// </summary>
        public static FieldDataType GetDataType(string nativeType, string fieldName)
        {
            if (string.IsNullOrWhiteSpace(nativeType))
                throw new Exception($"Missing data type [{fieldName}]");

            switch (nativeType[0])
            {
                case 'A':
                    return FieldDataType.String;
                case 'D':
                    return FieldDataType.DateTime;
                case 'N':
                    return FieldDataType.Number;

                default:
                    throw new Exception($"Unknown field native data type: {nativeType}");
            }
        }

        /// <summary>
        /// Reverses GetDirection, so GetDirection(GetNativeDirection(d), name) returns d for both
        /// members. The default branch is reached only by a value cast outside the enum, such as
        /// (FieldDirection)5.
        /// </summary>
        public static string GetNativeDirection(FieldDirection direction)
        {
            switch (direction)
            {
                case FieldDirection.Input:
                    return "I";
                case FieldDirection.Output:
                    return "O";

                default:
                    throw new Exception($"Unknown field direction: {direction}");
            }
        }


        //input fields support
        public static class InputFields
        {
            /// <summary>
            /// Each helper builds a new descriptor on every call and stores the value as given, as
            /// a string. A Number field like this one does no parsing or range checking here.
            /// </summary>
            public static M3Field MRCD(string value)
            {
                return new M3Field
                {
                    Name = "MRCD",
                    Type = FieldDataType.Number,
                    Value = value
                };
            }

            public static M3Field MINM(string value)
            {
                return new M3Field
                {
                    Name = "MINM",
                    Type = FieldDataType.String,
                    Value = value
                };
            }

            public static M3Field TRNM(string value)
            {
                return new M3Field
                {
                    Name = "TRNM",
                    Type = FieldDataType.String,
                    Value = value
                };
            }

            public static M3Field TRTP(string value)
            {
                return new M3Field
                {
                    Name = "TRTP",
                    Type = FieldDataType.String,
                    Value = value
                };
            }
        }

        //Output fields support
        public static class OutputFields
        {
            /// <summary>
            /// These descriptors leave Value unset and carry a Description instead. The type set on
            /// each one is the same enum that GetDataType produces from native letters.
            /// </summary>
            public static M3Field MINM = new()
            {
                Name = "MINM",
                Type = FieldDataType.String,
                Description = "Associated MI-program"
            };

            public static M3Field OBNM = new()
            {
                Name = "OBNM",
                Type = FieldDataType.String,
                Description = "Component name"
            };

            public static M3Field MIDS = new()
            {
                Name = "MIDS",
                Type = FieldDataType.String,
                Description = "Description"
            };

            public static M3Field TRTP = new()
            {
                Name = "TRTP",
                Type = FieldDataType.String,
                Description = "Input/Output"
            };

            public static M3Field TXT1 = new()
            {
                Name = "TXT1",
                Type = FieldDataType.Number,
                Description = "Text ID for leading description"
            };

            public static M3Field TXT2 = new()
            {
                Name = "TXT2",
                Type = FieldDataType.Number,
                Description = "Text ID for trailing description"
            };

            /// <summary>
            /// The entry moment is split over two fields: RGDT holds the date as DateTime, while
            /// RGTM below holds the time as Number.
            /// </summary>
            public static M3Field RGDT = new()
            {
                Name = "RGDT",
                Type = FieldDataType.DateTime,
                Description = "Entry date"
            };

            public static M3Field  RGTM = new()
            {
                Name = "RGTM",
                Type = FieldDataType.Number,
                Description = "Entry time"
            };

            public static M3Field VERS = new()
            {
                Name = "VERS",
                Type = FieldDataType.String,
                Description = "Version number"
            };

            public static M3Field LMDT = new()
            {
                Name = "LMDT",
                Type = FieldDataType.DateTime,
                Description = "Change date"
            };

            public static M3Field CHNO = new()
            {
                Name = "CHNO",
                Type = FieldDataType.Number,
                Description = "Change number"
            };

            public static M3Field CHID = new()
            {
                Name = "CHID",
                Type = FieldDataType.String,
                Description = "Changed by"
            };

            public static M3Field CHDT = new()
            {
                Name = "CHDT",
                Type = FieldDataType.Number,
                Description = "Change number"
            };

            public static M3Field MNID = new()
            {
                Name = "MNID",
                Type = FieldDataType.String,
                Description = "Classification"
            };

            public static M3Field TRNM = new()
            {
                Name = "TRNM",
                Type = FieldDataType.String,
                Description = "Transaction name"
            };

            public static M3Field TRDS = new()
            {
                Name = "TRDS",
                Type = FieldDataType.String,
                Description = "Transaction description"
            };

            public static M3Field SIMU = new()
            {
                Name = "SIMU",
                Type = FieldDataType.String,
                Description = "Transaction type, Single/Multiple"
            };

            public static M3Field STAT = new()
            {
                Name = "STAT",
                Type = FieldDataType.Number,
                Description = "Status"
            };

            //Structure

            public static M3Field PRFI = new()
            {
                Name = "PRFI",
                Type = FieldDataType.String,
                Description = "Prefix input"
            };

            public static M3Field PRFO = new()
            {
                Name = "PRFO",
                Type = FieldDataType.String,
                Description = "Prefix output"
            };

            /// <summary>
            /// From the Structure marker on, the fields describe the layout of single fields, such
            /// as their name, type, whether they are mandatory, and their position and length.
            /// </summary>
            public static M3Field FLNM = new()
            {
                Name = "FLNM",
                Type = FieldDataType.String,
                Description = "Field name"
            };

            public static M3Field FLDS = new()
            {
                Name = "FLDS",
                Type = FieldDataType.String,
                Description = "Description"
            };

            /// <summary>
            /// This field holds one of the letters A, N or D, which GetDataType turns into a
            /// FieldDataType. The field itself is typed String because it carries the raw letter.
            /// </summary>
            public static M3Field TYPE = new()
            {
                Name = "TYPE",
                Type = FieldDataType.String,
                Description = "Field type A=Alphanumeric, N=Numeric, D=Date"
            };

            public static M3Field MAND = new()
            {
                Name = "MAND",
                Type = FieldDataType.String,
                Description = "Mandatory"
            };

            /// <summary>
            /// FRPO, TOPO and LENG are each typed Number, so their values arrive as numeric text
            /// and not as strings.
            /// </summary>
            public static M3Field FRPO = new()
            {
                Name = "FRPO",
                Type = FieldDataType.Number,
                Description = "From position"
            };

            public static M3Field TOPO = new()
            {
                Name = "TOPO",
                Type = FieldDataType.Number,
                Description = "To position"
            };

            public static M3Field LENG = new()
            {
                Name = "LENG",
                Type = FieldDataType.Number,
                Description = "Length"
            };
        }
    }
}
