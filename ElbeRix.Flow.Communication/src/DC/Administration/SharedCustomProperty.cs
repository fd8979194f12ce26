/*
 * A custom property definition with a name, type, scope and value text, plus a Columns string that
 * ColumnArray splits into names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedCustomProperty
    {
        public string Name { get; set; }
        public SharedCustomPropertyScope Scope { get; set; }
        public SharedCustomPropertyType Type { get; set; }
        public SharedCustomProperty()
        {
        }

        public SharedCustomProperty(string name, SharedCustomPropertyType type, string columns, SharedCustomPropertyScope scope, string value)
        {
            Name = name;
            Type = type;
            Columns = columns;
            Scope = scope;
            Value = value;
        }

        /// <summary>
        /// ColumnArray splits this at commas and semicolons and drops blank parts. For example,
        /// "Name; Age,,City " gives ["Name", "Age", "City"], and null gives an empty array.
        /// </summary>
        public string Columns { get; set; }
        public string Value { get; set; }

        /// <summary>The column names of a table property; Columns holds them separated by commas or semicolons.</summary>
        public string[] ColumnArray() =>
            (Columns ?? string.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(c => c.Trim()).Where(c => c.Length > 0).ToArray();
    }
}
