/*
 * Builds a PDF from the task's HTML template by rendering it with the HtmlRenderer PdfSharp
 * generator, and can add pages from other PDF files before and after it. Execute sets the order:
 * prepended pages, rendered HTML pages, appended pages, then document info, then the output
 * provider. CreatePdfFromHtml rewrites the markup in passes for legacy tags, stylesheet, iterate,
 * designtime, barcode and pagebreak, reparsing after each pass so the next one sees the new tree.
 * Barcode bitmaps made during rewriting are kept in an instance list that OnImageLoad reads back
 * while the generator renders.
 */
#nullable disable
namespace ElbeRix.Flow.Connector.Html2Pdf;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using HtmlAgilityPack;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TheArtOfDev.HtmlRenderer.Core.Entities;
using TheArtOfDev.HtmlRenderer.PdfSharp;
using ZXing;
using ElbeRix.Framework;

public class Html2PdfExecutor {

	readonly Html2PdfConfig config;
	readonly Html2PdfTaskConfig taskConfig;

	public Html2PdfExecutor(Html2PdfConfig config, Html2PdfTaskConfig taskConfig) {
		this.config = config;
		this.taskConfig = taskConfig;
	}

	/// <summary>
	/// Filled by the barcode pass and read by OnImageLoad through the GUID written into each img
	/// tag's barcode attribute, so both must run on the same executor; entries are never removed
	/// here and stay for the instance's lifetime.
	/// </summary>
	List<KeyValuePair<string, Bitmap>> barcodeImages = new List<KeyValuePair<string, Bitmap>>();

	/// <summary>
	/// Pages are added in a fixed order: prepend file, rendered HTML (only in Design or
	/// DesignAndMerge mode), then append file. Any other mode only merges the configured files.
	/// </summary>
	public async Task<RecordTrinket> Execute(ITreasurer treasurer, TrinketDictionary trinkets) {
		var outputFileName = taskConfig.FileName.Trim();

		PdfDocument newDocument = new PdfDocument();

		if (taskConfig.EnablePrependPdf) {
			newDocument = AddPdfPages(newDocument, taskConfig.PrependPdfFile, taskConfig.PrependUseAllPages, taskConfig.PrependStartPageAsInt, taskConfig.PrependEndPageAsInt);
		}

		if (taskConfig.OperationMode == Html2PdfOperationMode.Design ||
			taskConfig.OperationMode == Html2PdfOperationMode.DesignAndMerge) {
			PdfDocument newHtmlDocument = CreatePdfFromHtml(trinkets);
			foreach (var page in newHtmlDocument.Pages)
				newDocument.AddPage(page);
		}

		if (taskConfig.EnableAppendPdf) {
			newDocument = AddPdfPages(newDocument, taskConfig.AppendPdfFile, taskConfig.AppendUseAllPages, taskConfig.AppendStartPageAsInt, taskConfig.AppendEndPageAsInt);
		}

		// The document info is set on the merged result because pages copied from other files
		// don't carry it over; the saved bytes go to the output provider under the trimmed file
		// name.
		using(var ms = new MemoryStream()) {
			SetPdfInformation(ref newDocument);
			newDocument.Save(ms, false);
			return (await Html2PdfOutputProvider.Create(outputFileName, ms, treasurer)).GetRecordTrinket();
		}
	}

	public PdfDocument CreatePdfFromHtml(TrinketDictionary trinkets = null) {
		var configuration = new PdfGenerateConfig {
			PageSize = taskConfig.PageSize,
			MarginTop = taskConfig.MarginTopAsInt,
			MarginLeft = taskConfig.MarginLeftAsInt,
			MarginRight = taskConfig.MarginRightAsInt,
			MarginBottom = taskConfig.MarginBottomAsInt,
			PageOrientation = taskConfig.PageOrientation
		};
		// Manual size replaces the whole configuration, so the PageSize and PageOrientation set
		// above no longer apply. Each side is at least 72, and it grows when the margins would
		// leave no room: ManualX 40 with margins 20 and 30 gives 72 first, then 40 - 50 < 0 gives
		// x = 72 + 50 = 122.
		if(taskConfig.ManualPageLayout) {
			if(!string.IsNullOrEmpty(taskConfig.ManualXSize) && !string.IsNullOrEmpty(taskConfig.ManualYSize)) {
				//HTML renderer does not support dynamic size on manual page size.
				int x = taskConfig.ManualXSizeAsInt > 71 ? taskConfig.ManualXSizeAsInt : 72;
				int y = taskConfig.ManualYSizeAsInt > 71 ? taskConfig.ManualYSizeAsInt : 72;
				if(taskConfig.ManualXSizeAsInt - taskConfig.MarginLeftAsInt - taskConfig.MarginRightAsInt < 0)
					x = 72 + taskConfig.MarginLeftAsInt + taskConfig.MarginRightAsInt;
				if(taskConfig.ManualYSizeAsInt - taskConfig.MarginTopAsInt - taskConfig.MarginBottomAsInt < 0)
					y = 72 + taskConfig.MarginTopAsInt + taskConfig.MarginBottomAsInt;

				configuration = new PdfGenerateConfig {
					PageOrientation = PageOrientation.Portrait, //Orientation does not have affect on manual size. (Won't change output)
					ManualPageSize = new XSize(x, y),
					MarginTop = taskConfig.MarginTopAsInt,
					MarginLeft = taskConfig.MarginLeftAsInt,
					MarginRight = taskConfig.MarginRightAsInt,
					MarginBottom = taskConfig.MarginBottomAsInt
				};
			}
		}

		// Writes the converted HTML back into the task config, so a later call starts from the
		// already converted markup.
		taskConfig.Html = ParseLegacyTags(taskConfig);
		var doc = taskConfig.LoadHtmlDocument();
		var head = doc.DocumentNode.SelectSingleNode("//head");
		var copiedHead = HtmlNode.CreateNode("<head></head>");
		// The head is copied so the stylesheet can be added and the old head text swapped for the
		// new one by plain string replacement.
		copiedHead.CopyFrom(head);
		if(!string.IsNullOrWhiteSpace(taskConfig.Stylesheet)) {
			var style = taskConfig.Stylesheet.Trim();
			// Any style tags the user typed are removed first, so the stylesheet ends up wrapped
			// in exactly one style element.
			style = Regex.Replace(style, "<style>", "", RegexOptions.IgnoreCase);
			style = Regex.Replace(style, "</style>", "", RegexOptions.IgnoreCase);
			style = "<style>" + style + "</style>";
			var styleTag = HtmlNode.CreateNode(style);
			copiedHead.ChildNodes.Add(styleTag);
		}
		doc.DocumentNode.InnerHtml = doc.DocumentNode.InnerHtml.Replace(head.OuterHtml, copiedHead.OuterHtml);

		var newHtml = doc.DocumentNode.InnerHtml;

		// Each iterate element is a row template. With trinkets it is filled once per table row;
		// without them (preview) it is repeated a number of times for layout.
		foreach (var iterator in doc.DocumentNode.Descendants().Where(x => x.Name == "iterate")) {
			var tableVariable = iterator.Attributes["table"]?.Value;

			var addEvenOdd = false;
			if (trinkets != null) {
				// Find the iterator trinket
				var trinket = trinkets.First(x => string.Equals(x.Key, tableVariable, StringComparison.CurrentCultureIgnoreCase));
				var tableIterator = trinket.Value as TableTrinket;
				if (tableIterator == null)
					throw new ProgrammerSanityException($"Couldn't find iterator '{tableVariable}'");

				var repeatingRow = iterator.SelectSingleNode("tr");
				// Even/odd classes are added only when the repeating row has no class of its own.
				if (repeatingRow != null && repeatingRow.Attributes["class"]?.Value == null)
					addEvenOdd = true;

				var newValue = string.Empty;

				// evenRow starts true and flips before each row, so the first row gets "oddrow",
				// the second "evenrow", and so on.
				var evenRow = true;
				using (var reader = Task.Run(async () => await tableIterator.GetReader()).GetAwaiter().GetResult()) {
					while (Task.Run(async () => await reader.Read()).GetAwaiter().GetResult()) {
						evenRow = !evenRow;
						var rowHtml = AddRowClasses(addEvenOdd, iterator, repeatingRow, evenRow);
						foreach (var variable in reader.ToRecordTrinket(tableIterator.FieldNames).ToDictionary()) {
							// Every "@name" placeholder in the row template is replaced by that
							// field's value in the current record.
							rowHtml = rowHtml.Replace("@" + variable.Key, variable.Value.ToString());
						}
						newValue += rowHtml;
					}
				}

				// Replacement is done on the serialized HTML, not on the tree, which is why the
				// result is parsed again after the loop.
				newHtml = newHtml.Replace(iterator.OuterHtml, newValue);
			} else {
				var repeatingRow = iterator.SelectSingleNode("tr");
				if (repeatingRow != null && repeatingRow.Attributes["class"]?.Value == null)
					addEvenOdd = true;
				
				var newValue = string.Empty;
				
				// insert a preview amount for easier editing.
				if (int.TryParse(iterator.Attributes["preview"]?.Value, out var previewAmount)) {
					if (previewAmount == 0)
						newValue = string.Empty;

					if (previewAmount > 500)
						previewAmount = 500;

					var evenRow = true;
					for (var i = 0; i < previewAmount; i++) {
						evenRow = !evenRow;
						newValue += AddRowClasses(addEvenOdd, iterator, repeatingRow, evenRow);
					}
				} else {
					newValue = iterator.InnerHtml;
				} 

				newHtml = newHtml.Replace(iterator.OuterHtml, newValue);
			}
		}
		// Setting and reading InnerHtml reparses the markup, so the designtime pass walks the
		// expanded rows and not the old tree.
		doc.DocumentNode.InnerHtml = newHtml;
		newHtml = doc.DocumentNode.InnerHtml;

		// designtime elements are removed completely at run time. In preview they are expanded
		// like iterate, but the count comes from the repeat attribute.
		foreach (var iterator in doc.DocumentNode.Descendants().Where(x => x.Name == "designtime")) {
			var addEvenOdd = false;
			if (trinkets != null) {
				newHtml = newHtml.Replace(iterator.OuterHtml, string.Empty);
			} else {
				var repeatingRow = iterator.SelectSingleNode("tr");
				if (repeatingRow != null && repeatingRow.Attributes["class"]?.Value == null)
					addEvenOdd = true;
				
				var newValue = string.Empty;
				
				// insert a preview amount for easier editing.
				if (int.TryParse(iterator.Attributes["repeat"]?.Value, out var previewAmount)) {
					if (previewAmount == 0)
						newValue = string.Empty;

					if (previewAmount > 500)
						previewAmount = 500;

					var evenRow = true;
					for (var i = 0; i < previewAmount; i++) {
						evenRow = !evenRow;
						newValue += AddRowClasses(addEvenOdd, iterator, repeatingRow, evenRow);
					}
				} else {
					newValue = iterator.InnerHtml;
				} 

				newHtml = newHtml.Replace(iterator.OuterHtml, newValue);
			}
		}

		doc.DocumentNode.InnerHtml = newHtml;
		newHtml = doc.DocumentNode.InnerHtml;

		// Barcodes whose type, margin, size or text size can't be parsed, or whose value is blank,
		// are left in the markup unchanged.
		foreach (var barcode in doc.DocumentNode.Descendants().Where(x => x.Name == "barcode")) {
			var typeString = barcode.Attributes["type"]?.Value;
			if(typeString == null || !Enum.TryParse<BarcodeFormat>(typeString, out var type))
				continue;

			if (!int.TryParse(barcode.Attributes["margin"]?.Value ?? "0", out var margin))
				continue;

			var widthString = barcode.Attributes["width"]?.Value;
			var heightString = barcode.Attributes["height"]?.Value;

			if(heightString == null && widthString == null)
				continue;
			// A single given dimension is used for both, so width="50" alone makes a 50 x 50
			// barcode.
			if (heightString == null)
				heightString = widthString;
			else if (widthString == null)
				widthString = heightString;

			if(!int.TryParse(widthString, out var width) || !int.TryParse(heightString, out var height))
				continue;

			var includeText = barcode.Attributes["includetext"]?.Value ?? "false";
			var textColor = barcode.Attributes["textcolor"]?.Value ?? "#000000";
			var backgroundColor = barcode.Attributes["backgroundcolor"]?.Value ?? "";

			var textFont = barcode.Attributes["textfont"]?.Value ?? "";
			var textSizeString = barcode.Attributes["textsize"]?.Value ?? "";
			var textSize = 0;
			if (!string.IsNullOrWhiteSpace(textSizeString) && !int.TryParse(textSizeString, out textSize))
				continue;

			var textStyle = barcode.Attributes["fontstyle"]?.Value ?? "";

			string imgString;
			var barcodeValue = barcode.InnerText;
			if (!string.IsNullOrWhiteSpace(barcodeValue)) {
				// The bitmap is made at four times the requested size and shown at the original
				// size for sharper output. For example width 50 gives a 200 pixel bitmap with CSS
				// width 50, and a bitmap 203 pixels high gives CSS height ceil(50.75) = 51.
				width *= 4;
				height *= 4;
				try {
					var barcodeGenerator = new Html2PdfBarcodeGenerator(type, width, height, margin, textColor, backgroundColor, includeText, textFont, textSize.ToString(), textStyle);
					var bitmap = barcodeGenerator.Generate(barcodeValue);
					var cssWidth = width / 4;
					var cssHeight = (int)Math.Ceiling(bitmap.Height / 4f);
	
					var guidString = Guid.NewGuid().ToString();
					barcodeImages.Add(new KeyValuePair<string, Bitmap>(guidString, bitmap));

					imgString = $"<img src=\"\" barcode=\"{guidString}\" width=\"{cssWidth}\" height=\"{cssHeight}\" alt=\"{barcodeValue}\">";
				}
				catch (Exception e) {
					// In preview the error text is shown in the page; at run time a blank-keyed
					// img of the unscaled size takes the barcode's place.
					if(trinkets == null) // We are in preview/designtime
						imgString = "<p>Barcode Error: " + e.Message + "</p>";
					else // we are in run time
						imgString = $"<img src=\"\" barcode=\"\" width=\"{width}\" height=\"{height}\" alt=\"{barcodeValue}\">";
				}

				newHtml = newHtml.Replace(barcode.OuterHtml, imgString);
			}
		}

		doc.DocumentNode.InnerHtml = newHtml;

		var body = doc.DocumentNode.SelectSingleNode("html/body");
		// Each pagebreak element is turned into "</body><body>", which splits the body into
		// several body nodes; each is rendered on its own so every break starts a new page.
		var pageBreaks = body.Descendants().Where(x => x.Name == "pagebreak");
		var pageBreaksNodes = pageBreaks as HtmlNode[] ?? pageBreaks.ToArray();

		if (!pageBreaksNodes.Any()) {
			// Saving and reopening in Import mode gives a document whose pages Execute can copy
			// into another PdfDocument.
			var newDoc = PdfGenerator.GeneratePdf(doc.DocumentNode.InnerHtml, configuration, null, null, OnImageLoad);
			using (MemoryStream ms = new MemoryStream()) {
				newDoc.Save(ms, false);
				var temp = PdfReader.Open(ms, PdfDocumentOpenMode.Import);

				SetPdfInformation(ref temp);

				return temp;
			}
		}

		var newBody = pageBreaksNodes.Aggregate(body.OuterHtml, (current, pageBreakNode) => current.Replace(pageBreakNode.OuterHtml, "</body><body>"));

		doc.DocumentNode.InnerHtml = doc.DocumentNode.InnerHtml.Replace(body.OuterHtml, newBody);
		var bodies = doc.DocumentNode.SelectNodes("html/body");
		// All body parts are taken out of the markup first, so that each rendering below contains
		// the head and exactly one body.
		foreach (var bodyPart in bodies) {
			doc.DocumentNode.InnerHtml = doc.DocumentNode.InnerHtml.Replace(bodyPart.OuterHtml, "");
		}

		var combinedDoc = new PdfDocument();
		var parent = doc.DocumentNode;
		foreach (var bodyPart in bodies) {
			// One body is attached, rendered, and detached again before the next, so the parts
			// don't build up in the same render.
			parent.ChildNodes.Add(bodyPart);
			var generatedDocument = PdfGenerator.GeneratePdf(parent.OuterHtml, configuration, null, null, OnImageLoad);
			using (MemoryStream ms = new MemoryStream()) {
				generatedDocument.Save(ms, false);
				var temp = PdfReader.Open(ms, PdfDocumentOpenMode.Import);
				foreach (var page in temp.Pages) {
					combinedDoc.AddPage(page);
				}
			}
			parent.ChildNodes.Remove(bodyPart);
		}

		SetPdfInformation(ref combinedDoc);
		using (MemoryStream ms = new MemoryStream()) {
			combinedDoc.Save(ms, false);
			return PdfReader.Open(ms, PdfDocumentOpenMode.Import);
		}
	}

	void SetPdfInformation(ref PdfDocument pdfDocument) {
		// Creator and /Producer are set to the same fixed string; /Producer is overwritten if
		// present and added otherwise.
		pdfDocument.Info.Creator = "Elberix Flow (www.elberix.com)";

		var infoDict = pdfDocument.Info.Elements;
		if (infoDict.ContainsKey("/Producer")) {
			infoDict.SetValue("/Producer", new PdfString("Elberix Flow (www.elberix.com)"));
		} else {
			infoDict.Add(new KeyValuePair<string, PdfItem>("/Producer", new PdfString("Elberix Flow (www.elberix.com)")));
		}
	}

	/// <summary>
	/// The class is put on the template row only for the moment the root's InnerHtml is read, so
	/// each copy gets its own class and the template stays without one.
	/// </summary>
	static string AddRowClasses(bool shouldAddEvenOdd, HtmlNode rootNode, HtmlNode tableRow, bool evenRow) {
		var result = string.Empty;
		if (shouldAddEvenOdd) {
			tableRow.Attributes.Add("class", evenRow ? "evenrow" : "oddrow");
			result += rootNode.InnerHtml;
			tableRow.Attributes.Remove("class");
		} else {
			result += rootNode.InnerHtml;
		}

		return result;
	}

	/// <summary>
	/// Page numbers are 1-based and clamped to the file. With a 10-page file, first 3 and last 5
	/// copy pages 3, 4 and 5; first 0 becomes 1, last 20 becomes 10, and useAllPages copies all
	/// ten. When first is greater than last, the loop stops before first is reached and no page is
	/// copied.
	/// </summary>
	static PdfDocument AddPdfPages(PdfDocument pdfDocument, FileProvider pagesFileProvider, bool useAllPages, int firstPage, int lastPage) {
		if (pagesFileProvider == null)
			return pdfDocument;

		var headerFile = PdfReader.Open(pagesFileProvider.Read(), PdfDocumentOpenMode.Import);

		var filePageAmount = headerFile.PageCount;
		if (useAllPages || firstPage <= 0)
			firstPage = 1;
		else if (firstPage > filePageAmount)
			firstPage = filePageAmount;
		
		if (useAllPages || lastPage <= 0 || lastPage > filePageAmount)
			lastPage = filePageAmount;

		var i = 0;
		var found = false;

		// Iterate pages
		foreach (var page in headerFile.Pages) {
			i++;
			if (i > lastPage)
				break;

			if (firstPage == i)
				found = true;

			// The right page was found, add pages
			if (found)
				pdfDocument.AddPage(page);
		}

		return pdfDocument;
	}

	static string ParseLegacyTags(Html2PdfTaskConfig taskConfig) {
		var html = taskConfig.Html;
		// The marker switches legacy tag handling on for this task, and it is removed from the
		// output either way.
		if (html.Contains("[_ENABLE_MAGIC_TAGS_]")) {
			taskConfig.EnableLegacyTags = true;
			html = html.Replace("[_ENABLE_MAGIC_TAGS_]", "");
		}

		if (!taskConfig.EnableLegacyTags)
			return html;

		html = html.Trim();
		// Simple placeholders are replaced first; the fixed entity stands for checked and "o" for
		// unchecked, the same values the Eval methods use.
		html = html.Replace("[_CBL_]", "{").Replace("[_CBR_]", "}");
		html = html.Replace("[_CB_CHECKED_]", "&thorn;");
		html = html.Replace("[_CB_UNCHECKED_]", "o");

		var newHtml = html;
		try {
			// CBLINE is matched before the bare CB tag because it contains a [_CB_] tag; replacing
			// bare tags first would break the CBLINE pattern. Values are a single digit, and
			// widths and sizes are one to three digits.
			newHtml = Regex.Replace(newHtml, @"\[_CBLINE(_CB-WIDTH_(?<cb_width>[\d]{1,3}))?(_CB-SIZE_(?<cb_size>[\d]{1,3}))?(_FONT-SIZE_(?<font_size>[\d]{1,3}))?_\]\[_CB_\](?<cb_value>[\d]{1})\[_/CB_\](?<text>.*?)\[_/CBLINE_\]", EvalCbLineTag, RegexOptions.IgnoreCase);
			newHtml = Regex.Replace(newHtml, @"\[_TD(_CB-WIDTH_(?<cb_width>[\d]{1,3}))?(_CB-SIZE_(?<cb_size>[\d]{1,3}))?_\](?<cb_value>[\d]{1})\[_/TD_\]", EvalCbTdTag, RegexOptions.IgnoreCase);
			newHtml = Regex.Replace(newHtml, @"\[_CB_\](?<cb_value>[\d]{1})\[_/CB_\]", EvalCbTag, RegexOptions.IgnoreCase);
			// html is only replaced once all three replacements succeed; an ArgumentException
			// keeps the result of the simple replacements above.
			html = newHtml;
		} catch (ArgumentException) {
			// Ignore if we get a exception, no harm to be done.
		}

		return html;
	}

	static string EvalCbTag(Match match) {
		var cbValue = match.Groups["cb_value"];
		if (!cbValue.Success)
			return "[Malformed Magic Tag]: " + match.Value;

		// Only "0" is unchecked; any other digit counts as checked.
		return cbValue.Value == "0" ? "o" : "&thorn;";
	}
	
	static string EvalCbTdTag(Match match) {
		var cbValue = match.Groups["cb_value"];
		if (!cbValue.Success)
			return "[Malformed Magic Tag]: " + match.Value;

		var cbWidth = match.Groups["cb_width"];
		var cbSize = match.Groups["cb_size"];
		var width = string.Empty;
		var fontSize = string.Empty;
		if (cbWidth.Success)
			width = "width: " + cbWidth.Value + "%; ";
		if (cbSize.Success)
			fontSize = "font-size: " + cbSize.Value + "px; ";
		
		var value = cbValue.Value == "0" ? "o" : "&thorn;";
		// Width is a percentage and size is a font-size in pixels; each style part is left out
		// when its group did not match.
		return "<td style=\"font-family: Wingdings; "+ width + fontSize +"\">" + value + "</td>";
	}

	static string EvalCbLineTag(Match match) {
		var cbValue = match.Groups["cb_value"];
		if (!cbValue.Success)
			return "[Malformed Magic Tag]: " + match.Value;

		var cbWidth = match.Groups["cb_width"];
		var cbSize = match.Groups["cb_size"];
		var fontSize = match.Groups["font_size"];
		var text = match.Groups["text"];

		var label = string.Empty;
		var width = string.Empty;
		var size = string.Empty;
		var fSize = string.Empty;
		var value = cbValue.Value == "0" ? "o" : "&thorn;";
		// The text column takes the rest of the row: _CB-WIDTH_10 gives the checkbox column 10%
		// and the text column 90%.
		var txtWidth = cbWidth.Success ? 100 - int.Parse(cbWidth.Value) : 100;
		if (text.Success)
			label = text.Value;
		if (cbWidth.Success)
			width = "width: " + cbWidth.Value + "%; ";
		if (cbSize.Success)
			size = "font-size: " + cbSize.Value + "px; ";
		if (fontSize.Success)
			fSize = "font-size: " + fontSize.Value + "px; ";

		// Wingdings is used for the checkbox column, and the two size groups set font sizes on
		// different columns: CB-SIZE on the checkbox, FONT-SIZE on the text.
		return "<table class=\"cb_table\"><tr class=\"cb_table_row\"><td class=\"cb_table_cb_col\" style=\"font-family: Wingdings; " +
			   width + size + "\">" + value + "</td><td class=\"cb_table_txt_col\" style=\"width: " + txtWidth.ToString() + "%; " + fSize + "\">" + label + "</td></tr></table>";
	}

	/// <summary>
	/// Images are looked up in a fixed order: a registered barcode bitmap, then a task image whose
	/// file name equals src, then an absolute http or https URL. When none applies, the callback is
	/// not called.
	/// </summary>
	private void OnImageLoad(object sender, HtmlImageLoadEventArgs e) {
		if (e.Attributes.ContainsKey("barcode")) {
			if (!e.Attributes.TryGetValue("barcode", out var barcodeId))
				return;
			// The barcode attribute holds the GUID key written by the barcode pass.
			var barcodeImage = barcodeImages.First(x => x.Key == barcodeId).Value;
			if (barcodeImage != null) {
				using (var ms = new MemoryStream()) {
					// Every source is converted to PNG in memory before it is handed to the
					// renderer.
					barcodeImage.Save(ms, ImageFormat.Png);
					e.Callback(XImage.FromStream(ms));
				}

				return;
			}
		}

		// First try finding the image in the task, if it exists.
		var file = taskConfig.ImagesData?.FirstOrDefault(d => d.FileName == e.Src);
		if (file != null) {
			using (var ms = new MemoryStream()) {
				using (var image = Image.FromStream(file.Read())) {
					image.Save(ms, ImageFormat.Png);
					e.Callback(XImage.FromStream(ms));
					return;
				}
			}
		}

		if (!Uri.TryCreate(e.Src.Trim(), UriKind.Absolute, out var uri))
			return;

		if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
			return;

		// Download or decode errors are swallowed, so the image is just left out of the page.
		try {
			using (var web = new WebClient()) {
				using (var stream = web.OpenRead(uri)) {
					using (var ms = new MemoryStream()) {
						using (var image = Image.FromStream(stream ?? throw new System.InvalidOperationException("Stream was null"))) {
							image.Save(ms, ImageFormat.Png);
							e.Callback(XImage.FromStream(ms));
							stream.Flush();
							stream.Close();
						}
					}
				}
			}
		} catch {
			// we don't cry over faulty images.
		}
	}

	/// <summary>
	/// Converts millimetres to PDF units at 72 per inch: 210 x 297 mm gives about 595.28 x 841.89.
	/// </summary>
	public static XSize MillimetersToUnits(double width, double height) {
		return new XSize(width / 25.4 * 72d, height / 25.4 * 72d);
	}
}
