/*
 * String helpers for IFS naming and attribute conventions. They build and parse '^'-terminated
 * attribute strings and turn logical unit names into upper-case underscore API and view names.
 * They also turn column names into camel-case parameter names and decode a five-character flags
 * string into column info. Each lookup helper parses the whole comment string again and returns
 * null when its key is absent, except GetColumnInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ElbeRix.Flow.Connector.IFSApplications10
{
    public static class IFSUtil
    {
        /// <summary>
        /// Holds flags decoded by position from a column's flags string.
        /// </summary>
        public class ColumnInfo
        {
            public bool IsKey { get; set; }
            public bool IsMandatory { get; set; }
            public bool IsInsertable { get; set; }
            public bool IsUpdateable { get; set; }
        }

        public class Field
        {
            public string Name { get; set; }
            public string Id { get; set; }
            public string ParameterName { get; set; }
            public ColumnInfo ColumnInfo { get; set; }
            public bool HasValueList { get; set; }
            public string ValueListLu { get; set; }
            public Dictionary<string, string> ValueList { get; set; }
            public string DBType { get; set; }
            public string EnumerationName { get; set; }
        }

        /// <summary>
        /// Writes each pair as key, '~', value, '^'; for example {A:1, B:2} gives "A~1^B~2^", and
        /// an empty input gives an empty string.
        /// </summary>
        public static string CreateAttributeString(IEnumerable<KeyValuePair<string, string>> attributes)
        {
            StringBuilder sb = new StringBuilder();

            foreach (var attribute in attributes)
            {
                sb.Append(attribute.Key);
                sb.Append('~');
                sb.Append(attribute.Value);
                sb.Append('^');
            }

            return sb.ToString();
        }

        /// <summary>
        /// Puts '_' before every upper-case letter except the first, appends "_API" and upper-cases
        /// everything. For example, "CustomerOrder" gives "CUSTOMER_ORDER_API", and runs of
        /// capitals split apart, so "ABC" gives "A_B_C_API".
        /// </summary>
        public static string GetMainApiName(string luName)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;

            foreach (char c in luName)
            {
                if (char.IsUpper(c) && !first)
                {
                    sb.Append('_');
                }

                sb.Append(c);
                first = false;
            }

            sb.Append("_API");

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Uses the same split as GetMainApiName but adds no suffix, so "CustomerOrder" gives
        /// "CUSTOMER_ORDER".
        /// </summary>
        public static string GetMainViewName(string luName)
        {
            StringBuilder sb = new StringBuilder();
            bool first = true;

            foreach (char c in luName)
            {
                if (char.IsUpper(c) && !first)
                {
                    sb.Append('_');
                }

                sb.Append(c);
                first = false;
            }

            return sb.ToString().ToUpper();
        }

        /// <summary>
        /// Drops underscores, upper-cases the letter after one and lower-cases all others. For
        /// example, "ORDER_NO" gives "orderNo", and a leading underscore upper-cases the first
        /// letter: "_ID" gives "Id".
        /// </summary>
        public static string GetParameterName(string columnName)
        {
            StringBuilder sb = new StringBuilder();
            bool firstLetter = false;

            foreach (char c in columnName)
            {
                if (c == '_')
                {
                    firstLetter = true;
                    continue;
                }

                if (firstLetter)
                {
                    sb.Append(char.ToUpper(c));
                    firstLetter = false;
                }
                else
                {
                    sb.Append(char.ToLower(c));
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// A null comment string makes ParseAttributeString throw; an absent PROMPT key gives null.
        /// </summary>
        public static string GetPrompt(string columnComments)
        {
            var attributes = ParseAttributeString(columnComments);

            if (attributes.ContainsKey("PROMPT"))
            {
                return attributes["PROMPT"];
            }

            return null;
        }

        public static string GetDataType(string columnComments)
        {
            var attributes = ParseAttributeString(columnComments);

            if (attributes.ContainsKey("DATATYPE"))
            {
                return attributes["DATATYPE"];
            }

            return null;
        }

        public static string GetEnumeration(string columnComments)
        {
            var attributes = ParseAttributeString(columnComments);

            if (attributes.ContainsKey("ENUMERATION"))
            {
                return attributes["ENUMERATION"];
            }

            return null;
        }

        public static string GetRef(string columnComments)
        {
            var attributes = ParseAttributeString(columnComments);

            if (attributes.ContainsKey("REF"))
            {
                return attributes["REF"];
            }

            return null;
        }

        /// <summary>
        /// Unlike the other getters, a comment without FLAGS throws KeyNotFoundException instead of
        /// returning null.
        /// </summary>
        public static ColumnInfo GetColumnInfo(string columnComments)
        {
            var attributes = ParseAttributeString(columnComments);

            return ParseColumnInfo(attributes["FLAGS"]);
        }

        public static IDictionary<string, string> ParseAttributeString(string attrString)
        {
            string[] attributes = attrString.Split('^');

            Dictionary<string, string> ret = new Dictionary<string, string>();

            // Skips the piece after the last '^'. For example, "PROMPT=Order No^FLAGS=KMI-L^"
            // splits into two entries and an empty tail, and any text after the last '^' is
            // ignored.
            foreach (string attribute in attributes.Take(attributes.Length - 1))
            {
                // The value is only the text between the first and second '='. A piece with no '='
                // throws IndexOutOfRangeException, and a repeated key makes Add throw
                // ArgumentException.
                string key = attribute.Split('=')[0];
                string value = attribute.Split('=')[1];

                ret.Add(key, value);
            }

            return ret;
        }

        public static ColumnInfo ParseColumnInfo(string columnInfoString)
        {
            // Exactly five characters are required, though only the first four are read.
            if (columnInfoString.Length != 5)
            {
                throw new ArgumentException("Column info isn't the right format.");
            }

            // Matches are case-sensitive and any other character means false. For example, "KMI-L"
            // gives key, mandatory and insertable set to true and updateable set to false.
            return new ColumnInfo
            {
                IsKey = columnInfoString[0] == 'K' || columnInfoString[0] == 'P',
                IsMandatory = columnInfoString[1] == 'M',
                IsInsertable = columnInfoString[2] == 'I',
                IsUpdateable = columnInfoString[3] == 'U'
            };
        }
    }
}
