/*
 * Exposes a cookie collection to the flow engine as a table: every call to GetReader hands out a
 * fresh CookieReader over the same collection, and the row count comes straight from the
 * collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.WebSubmit
{
    public class CookieProvider : ITableTrinketDataProvider
    {
        private readonly CookieCollection cookies;

        public CookieProvider(CookieCollection cookies)
        {
            this.cookies = cookies;
        }

        ValueTask<ITableTrinketReader> ITableTrinketDataProvider.GetReader() =>
            new ValueTask<ITableTrinketReader>(new CookieReader(cookies));

        /// <summary>
        /// Column names are the same static list that CookieReader uses for each record's keys and
        /// order.
        /// </summary>
        public IEnumerable<string> FieldNames => CookieReader.Contract;

        public ValueTask<int> GetCardinality()
        {
            return new ValueTask<int>(cookies.Count);
        }
    }
}
