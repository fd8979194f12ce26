/*
 * Pairs a file name with a stream holding that file's data.
 */
using System.IO;

namespace ElbeRix.Flow.Connector.Flow.Storage
{
    public class Document
    {
        public string FileName { get; set; }
        public Stream Data { get; set; }
    }
}
