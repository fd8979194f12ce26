/*
 * Pairs an attachment file name with a binary stream trinket and turns the trinket's asynchronous
 * read into a blocking call, so synchronous mail-sending code can get the stream when it needs it.
 */
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector
{
    internal class EmailAttachmentProvider
    {
        private readonly string fileName;

        private readonly BinaryStreamTrinket trinket;

        public EmailAttachmentProvider(string fileName, BinaryStreamTrinket trinket)
        {
            this.fileName = fileName;
            this.trinket = trinket;
        }

        public Stream Read()
        {
            return Task.Run(async () => { return await trinket.Read(); }).GetAwaiter().GetResult();
        }

        public string FileName => fileName;
    }
}
