// Stand-in for the BarTender print SDK's database connections (Seagull.BarTender.Print.Database):
// the connections a stand-in document declares, which callers can re-point before printing.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Seagull.BarTender.Print.Database
{
    public enum DatabaseType
    {
        Unknown,
        TextFile,
        ODBC,
        OLEDB
    }

    /// <summary>
    /// How a text database separates its fields. The first three are comma separated; the first
    /// two quote their values.
    /// </summary>
    public enum DatabaseDelimitation
    {
        FileWithXMLSchema = 0,
        FileWithLeadingZeroStripping = 1,
        FileWithTrailingZeroStripping = 2,
        TabDelimited = 3,
        CustomDelimiter = 4
    }

    public class DatabaseConnection
    {
        internal DatabaseConnection(XElement element)
        {
            Name = (string)element.Attribute("Name") ?? string.Empty;
            FileName = (string)element.Attribute("FileName") ?? string.Empty;
            SQLStatement = (string)element.Attribute("SQLStatement") ?? string.Empty;
            Server = (string)element.Attribute("Server") ?? string.Empty;
            UserID = (string)element.Attribute("UserID") ?? string.Empty;
        }

        public virtual DatabaseType Type { get; internal set; }

        public string Name { get; set; }

        public string FileName { get; set; }

        public string SQLStatement { get; set; }

        public string Server { get; set; }

        public string UserID { get; set; }

        internal string Password { get; private set; }

        /// <summary>
        /// The stub only stores the password for reading back internally and connects to no
        /// database; Print reads a TextFile's FileName directly as lines whatever its delimitation,
        /// unlike BarTender, which uses these settings to connect to and parse the source.
        /// </summary>
        public void SetPassword(string password)
        {
            Password = password;
        }
    }

    public class TextFile : DatabaseConnection
    {
        internal TextFile(XElement element) : base(element)
        {
            Delimitation = DatabaseDelimitationOf((string)element.Attribute("Delimitation"));
            FieldDelimiter = (string)element.Attribute("FieldDelimiter") ?? "\0";
            NumberOfFields = (int?)element.Attribute("NumberOfFields") ?? 0;
            UseFieldNamesFromFirstRecord = (bool?)element.Attribute("UseFieldNamesFromFirstRecord") ?? false;
        }

        public override DatabaseType Type => DatabaseType.TextFile;

        public DatabaseDelimitation Delimitation { get; set; }

        public string FieldDelimiter { get; set; }

        public int NumberOfFields { get; set; }

        public bool UseFieldNamesFromFirstRecord { get; set; }

        private static DatabaseDelimitation DatabaseDelimitationOf(string value)
        {
            return System.Enum.TryParse(value, out DatabaseDelimitation delimitation) ? delimitation : DatabaseDelimitation.CustomDelimiter;
        }
    }

    public class DatabaseConnections : IEnumerable<DatabaseConnection>
    {
        private readonly List<DatabaseConnection> _connections;

        internal DatabaseConnections(IEnumerable<DatabaseConnection> connections, string[] usedDatabaseFieldNames)
        {
            _connections = connections.ToList();
            UsedDatabaseFieldNames = usedDatabaseFieldNames;
        }

        public int Count => _connections.Count;

        /// <summary>
        /// The database fields the document's objects use, such as "Orders.Customer".
        /// </summary>
        public string[] UsedDatabaseFieldNames { get; }

        public IEnumerator<DatabaseConnection> GetEnumerator() => _connections.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
