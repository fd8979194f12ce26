using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    /// <summary>The rows of the table trinket with their values as native .NET values.</summary>
    public static class SharedTableExtensions
    {
        /// <summary>The table variable's name and column names.</summary>
        public static SharedTableVariable ToSharedTableVariable(this ElbeRix.Flow.Engine.Model.Variables.TableVariable variable) =>
            new SharedTableVariable { Name = variable.Name, Columns = variable.Members.Keys.ToList() };

        public static async ValueTask<SharedTable> ToSharedTable(this TableTrinket table)
        {
            var result = new SharedTable { Columns = table.FieldNames.ToList() };
            foreach (var record in await table.ToRecords())
            {
                result.Rows.Add(result.Columns.Select(c => record.TryGetValue(c, out var value) ? value?.ToNativeType() : null).ToList());
            }
            return result;
        }
    }
}
