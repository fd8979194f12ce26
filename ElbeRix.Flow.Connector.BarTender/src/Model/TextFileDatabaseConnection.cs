/*
 * Settings for reading a delimited text file as a database. Delimitation picks one of the
 * DatabaseDelimitation presets, FieldDelimiter holds a separator string, and NumberOfFields sets
 * how many fields are scanned per record.
 */
using Seagull.BarTender.Print;
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.BarTender.Model
{
    class TextFileDatabaseConnection
    {
        [DisplayName("File name")]
        public string FileName { get; set; }
        public DatabaseDelimitation Delimitation { get; set; }
        [DisplayName("Field delimiter")]
        public string FieldDelimiter { get; set; }
        [DisplayName("Number of fields")]
        [Description("The number of fields in a text file to scan per record.")]
        public int NumberOfFields { get; set; }
        [DisplayName("Use field names from first record")]
        public bool UseFieldNamesFromFirstRecord { get; set; }
    }
}
