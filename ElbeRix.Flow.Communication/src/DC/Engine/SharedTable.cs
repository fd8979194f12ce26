using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Communication.DC.Engine
{
    /// <summary>A table sent between the server and the portal: column names and rows of plain values.</summary>
    public class SharedTable
    {
        public List<string> Columns { get; set; } = new List<string>();
        public List<List<object>> Rows { get; set; } = new List<List<object>>();

        /// <summary>The table as an in-memory table trinket.</summary>
        public ValueTask<TableTrinket> ToTableTrinket() =>
            new ValueTask<TableTrinket>(new TableTrinket(new MemoryTableTrinketDataProvider(Columns, Rows.Select(r => r.Select(SimpleTrinket.ConvertToTrinket)))));
    }

    /// <summary>The shape of a table variable: its name and the names of its columns.</summary>
    public class SharedTableVariable
    {
        public string Name { get; set; }
        public List<string> Columns { get; set; } = new List<string>();
    }
}
