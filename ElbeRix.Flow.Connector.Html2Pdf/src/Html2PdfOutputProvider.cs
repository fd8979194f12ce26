/*
 * Pairs a file name with stream content as engine data by turning the source stream into a binary
 * stream trinket through the given treasurer, either blocking in the public constructor or awaited
 * in Create. Read and GetRecordTrinket then expose that content, and GetOutputVariable declares
 * the matching two-field record.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
	public class Html2PdfOutputProvider
	{
		private const string FileNameField = "filename";
		private const string DataField = "data";
		private readonly StringTrinket fileName;
		private readonly BinaryStreamTrinket dataTrinket;

		public Html2PdfOutputProvider(string fileName, Stream stream, ITreasurer treasurer)
		{
			this.fileName = StringTrinket.Create(fileName);
			// Blocks until conversion completes; Task.Run keeps the await off the caller's
			// synchronization context.
			this.dataTrinket = Task.Run(async () => await BinaryStreamTrinket.FromStream(stream, treasurer)).GetAwaiter().GetResult();
		}

		private Html2PdfOutputProvider(string fileName, BinaryStreamTrinket trinket)
		{
			this.fileName = StringTrinket.Create(fileName);
			this.dataTrinket = trinket;
		}

		/// <summary>
		/// Non-blocking alternative to the public constructor.
		/// </summary>
		public static async Task<Html2PdfOutputProvider> Create(string fileName, Stream stream, ITreasurer treasurer)
		{
			var trinket = await BinaryStreamTrinket.FromStream(stream, treasurer);
			return new Html2PdfOutputProvider(fileName, trinket);
		}

		public Stream Read()
		{
			return Task.Run(async () => await this.dataTrinket.Read()).GetAwaiter().GetResult();
		}

		public string FileName => fileName.ToString();

		public RecordTrinket GetRecordTrinket()
		{
			var builder = new RecordTrinketBuilder();
			// These keys must match GetOutputVariable's field list.
			builder.Add(FileNameField, this.fileName);
			builder.Add(DataField, this.dataTrinket);
			return builder.ToTrinket();
		}

		internal static WorkflowVariable GetOutputVariable(string targetName)
		{
			return new RecordVariable(
				targetName,
				new string[] { FileNameField, DataField }
			);
		}
	}
}
