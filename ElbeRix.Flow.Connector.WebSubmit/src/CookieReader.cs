/*
 * Presents each cookie in a CookieCollection as one table row. The reader is both the cursor and
 * the current record. Read moves to the next cookie and builds a keyed record of its properties.
 * The indexers and Trinkets then read from that record. Because of this, a successful Read must
 * come before any field access. Before the first Read the current record is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.WebSubmit
{
    public class CookieReader : ITableTrinketReader, ITableTrinketRecord
    {
        /// <summary>
        /// Fixed column order for every row; also returned as the provider's FieldNames, so the
        /// keys built in Read must match these names.
        /// </summary>
        public static string[] Contract = new[]
        {
            "Comment", "CommentUri", "Discard", "Domain", "Expired", "Expires", "HttpOnly", "Name", "Path", "Port",
            "Secure", "TimeStamp", "Value", "Version"
        };

        private readonly CookieCollection cookies;

        private RecordTrinket currentCookie = null;
        /// <summary>
        /// Starts at -1 so that the first Read moves to index 0.
        /// </summary>
        private int currentIndex = -1;

        public CookieReader(CookieCollection cookies)
        {
            this.cookies = cookies;
        }
        /// <summary>
        /// The reader holds no resources of its own; the cookie collection is passed in from
        /// outside.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// After the last cookie this returns false but leaves the last record in place, and the
        /// index keeps counting up on later calls; an empty collection returns false on the first
        /// call.
        /// </summary>
        public ValueTask<bool> Read()
        {
            currentIndex++;
            if (currentIndex < cookies.Count)
            {
                var c = cookies[currentIndex];
                 // A cookie with no CommentUri becomes an empty string rather than a null value,
                 // so every row carries all fourteen keys.
                 currentCookie = new RecordTrinket(new Dictionary<string, Trinket>
                {
                    { "Comment",    StringTrinket.Create(c.Comment) },
                    { "CommentUri", StringTrinket.Create(c.CommentUri == null ? string.Empty : c.CommentUri.AbsoluteUri)},
                    { "Discard",    BooleanTrinket.Get(c.Discard) },
                    { "Domain",     StringTrinket.Create(c.Domain) },
                    { "Expired",    BooleanTrinket.Get(c.Expired) },
                    { "Expires",    new DateTimeTrinket(c.Expires) },
                    { "HttpOnly",   BooleanTrinket.Get(c.HttpOnly) },
                    { "Name",       StringTrinket.Create(c.Name) },
                    { "Path",       StringTrinket.Create(c.Path) },
                    { "Port",       StringTrinket.Create(c.Port) },
                    { "Secure",     BooleanTrinket.Get(c.Secure) },
                    { "TimeStamp",  new DateTimeTrinket(c.TimeStamp) },
                    { "Value",      StringTrinket.Create(c.Value) },
                    { "Version",    NumericTrinket.Create(c.Version) }
                });
                return new ValueTask<bool>(true);
            }
            else
                return new ValueTask<bool>(false);
        }

        Trinket ITableTrinketRecord.this[string fieldName]
        {
            get
            {
                return (SimpleTrinket) currentCookie[fieldName];
            }
        }
        Trinket ITableTrinketRecord.this[int index]
        {
            get
            {
                // Positional access follows the enumeration order of the record's Values, not the
                // Contract array.
                return (SimpleTrinket) currentCookie.Values.ToList()[index];
            }
        }

        /// <summary>
        /// Unlike the integer indexer, this enumerates values in Contract order, looked up by name.
        /// </summary>
        public IEnumerable<Trinket> Trinkets =>
            from key in Contract select (SimpleTrinket) currentCookie[key];
    }
}
