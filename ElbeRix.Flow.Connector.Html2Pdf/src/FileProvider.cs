/*
 * Pairs a file name with a binary stream trinket and turns the trinket's asynchronous read into a
 * blocking call.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
  internal class FileProvider
  {
    private readonly BinaryStreamTrinket trinket;

    public FileProvider(string fileName, BinaryStreamTrinket trinket)
    {
      this.FileName = fileName;
      this.trinket = trinket;
    }

    public string FileName { get; }

    public System.IO.Stream Read()
    {
      // Blocks the calling thread on a thread-pool task until the trinket returns its stream.
      return Task.Run(async () =>
      {
        return await this.trinket.Read();
      }).GetAwaiter().GetResult();
    }
  }
}
