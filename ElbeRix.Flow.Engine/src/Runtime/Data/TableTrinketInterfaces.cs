using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
    /// <summary>The current row of a table reader.</summary>
    public interface ITableTrinketRecord
    {
        Trinket this[string fieldName] { get; }

        /// <summary>The field at position <paramref name="index"/> of the reader's field order.</summary>
        Trinket this[int index] { get; }

        /// <summary>The row's values in field order.</summary>
        IEnumerable<Trinket> Trinkets { get; }
    }

    /// <summary>Reads a table forward, row by row; <see cref="Read"/> moves to the next row and returns false past the last.</summary>
    public interface ITableTrinketReader : ITableTrinketRecord, IDisposable
    {
        ValueTask<bool> Read();
    }

    /// <summary>Where the rows of a <see cref="TableTrinket"/> live (memory, a treasure, a connector's source).</summary>
    public interface ITableTrinketDataProvider
    {
        /// <summary>A new reader positioned before the first row.</summary>
        ValueTask<ITableTrinketReader> GetReader();

        IEnumerable<string> FieldNames { get; }

        /// <summary>The number of rows.</summary>
        ValueTask<int> GetCardinality();
    }

    /// <summary>Makes table trinkets from readers, storing their rows where the execution keeps tables.</summary>
    public interface ITableTrinketFactory
    {
        ValueTask<TableTrinket> CreateTableTrinket(ITableTrinketReader reader, IEnumerable<string> fieldNames);
    }

    public static class TableTrinketFactoryExtensions
    {
        /// <summary>Creates a table with the members of <paramref name="contents"/> as its fields.</summary>
        public static ValueTask<TableTrinket> CreateTableTrinket(this ITableTrinketFactory factory, ITableTrinketReader reader, IComplexContents contents) =>
            factory.CreateTableTrinket(reader, contents.Members.Keys);
    }
}
