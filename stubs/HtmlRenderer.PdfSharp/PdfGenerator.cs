// Stand-in for HtmlRenderer.PdfSharp (TheArtOfDev.HtmlRenderer, not served by any registry): a plain
// renderer that lays out the HTML's text (wrapped, headings and bold/italic) and its images onto PDFsharp
// pages. CSS is not applied. Fonts: DejaVu from /usr/share/fonts/truetype/dejavu when no resolver is set.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using HtmlAgilityPack;
using PdfSharp;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;
using TheArtOfDev.HtmlRenderer.Core;
using TheArtOfDev.HtmlRenderer.Core.Entities;

namespace TheArtOfDev.HtmlRenderer.Core
{
    /// <summary>A parsed stylesheet (the stand-in does not apply CSS).</summary>
    public sealed class CssData
    {
    }
}

namespace TheArtOfDev.HtmlRenderer.Core.Entities
{
    public sealed class HtmlStylesheetLoadEventArgs : EventArgs
    {
    }

    /// <summary>Raised for each image; the handler passes the image to <see cref="Callback"/>.</summary>
    public sealed class HtmlImageLoadEventArgs : EventArgs
    {
        private readonly Action<object> callback;

        public HtmlImageLoadEventArgs(string src, Dictionary<string, string> attributes, Action<object> callback)
        {
            Src = src;
            Attributes = attributes;
            this.callback = callback;
        }

        public string Src { get; }

        public Dictionary<string, string> Attributes { get; }

        public bool Handled { get; set; }

        public void Callback(object image)
        {
            Handled = true;
            callback(image);
        }
    }
}

namespace TheArtOfDev.HtmlRenderer.PdfSharp
{
    public sealed class PdfGenerateConfig
    {
        public PageSize PageSize { get; set; } = PageSize.A4;
        public PageOrientation PageOrientation { get; set; } = PageOrientation.Portrait;
        public XSize ManualPageSize { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
    }

    public static class PdfGenerator
    {
        static PdfGenerator()
        {
            if (GlobalFontSettings.FontResolver == null && Directory.Exists(DejaVuFontResolver.Folder))
            {
                GlobalFontSettings.FontResolver = new DejaVuFontResolver();
            }
        }

        /// <summary>
        /// cssData and stylesheetLoad are accepted but never used; the real generator applies the
        /// given CSS and raises stylesheetLoad for each linked stylesheet.
        /// </summary>
        public static PdfDocument GeneratePdf(string html, PdfGenerateConfig config, CssData cssData = null,
            EventHandler<HtmlStylesheetLoadEventArgs> stylesheetLoad = null, EventHandler<HtmlImageLoadEventArgs> imageLoad = null)
        {
            var document = new PdfDocument();
            var htmlDocument = new HtmlDocument();
            htmlDocument.LoadHtml(html ?? string.Empty);
            var root = htmlDocument.DocumentNode.SelectSingleNode("//body") ?? htmlDocument.DocumentNode;
            new Layout(document, config, imageLoad).Render(root);
            return document;
        }

        /// <summary>Flows inline boxes into lines and lines onto pages.</summary>
        private sealed class Layout
        {
            private static readonly HashSet<string> Blocks = new HashSet<string> { "p", "div", "tr", "li", "ul", "ol", "table", "hr", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "section", "header", "footer" };
            private static readonly HashSet<string> Skipped = new HashSet<string> { "head", "style", "script", "title", "#comment" };
            private readonly PdfDocument document;
            private readonly PdfGenerateConfig config;
            private readonly EventHandler<HtmlImageLoadEventArgs> imageLoad;
            private readonly List<(double Width, double Height, Action<XGraphics, double, double> Draw)> line = new List<(double, double, Action<XGraphics, double, double>)>();
            private XGraphics gfx;
            private XSize pageSize;
            private double x, y;

            public Layout(PdfDocument document, PdfGenerateConfig config, EventHandler<HtmlImageLoadEventArgs> imageLoad)
            {
                this.document = document;
                this.config = config;
                this.imageLoad = imageLoad;
                pageSize = config.ManualPageSize.Width > 0 && config.ManualPageSize.Height > 0 ? config.ManualPageSize : PageSizeConverter.ToSize(config.PageSize);
                if (config.PageOrientation == PageOrientation.Landscape && config.ManualPageSize.Width <= 0)
                {
                    pageSize = new XSize(pageSize.Height, pageSize.Width);
                }
                NewPage();
            }

            private double Right => pageSize.Width - config.MarginRight;

            public void Render(HtmlNode root)
            {
                Walk(root, 11, XFontStyleEx.Regular);
                FlushLine();
                gfx.Dispose();
            }

            private void NewPage()
            {
                gfx?.Dispose();
                var page = document.AddPage();
                page.Width = XUnit.FromPoint(pageSize.Width);
                page.Height = XUnit.FromPoint(pageSize.Height);
                gfx = XGraphics.FromPdfPage(page);
                x = config.MarginLeft;
                y = config.MarginTop;
            }

            private void Walk(HtmlNode node, double size, XFontStyleEx style)
            {
                var name = node.Name.ToLowerInvariant();
                if (Skipped.Contains(name))
                {
                    return;
                }
                if (node.NodeType == HtmlNodeType.Text)
                {
                    AddText(HtmlEntity.DeEntitize(node.InnerText), new XFont("Arial", size, style));
                    return;
                }
                if (name == "br")
                {
                    if (line.Count == 0)
                    {
                        y += size * 1.2;
                    }
                    FlushLine();
                    return;
                }
                if (name == "img")
                {
                    AddImage(node);
                    return;
                }
                var heading = Regex.Match(name, "^h([1-6])$");
                if (heading.Success)
                {
                    size = new[] { 24, 18, 14, 12, 10, 8 }[int.Parse(heading.Groups[1].Value) - 1];
                    style |= XFontStyleEx.Bold;
                }
                if (name == "b" || name == "strong" || name == "th")
                {
                    style |= XFontStyleEx.Bold;
                }
                if (name == "i" || name == "em")
                {
                    style |= XFontStyleEx.Italic;
                }
                var block = Blocks.Contains(name);
                if (block)
                {
                    FlushLine();
                }
                foreach (var child in node.ChildNodes)
                {
                    Walk(child, size, style);
                }
                // Table cells are not laid out as a grid as the real renderer does. Each cell's
                // text only gets four spaces after it on the row's line, and a row starts a new
                // line because tr is a block.
                if (name == "td" || name == "th")
                {
                    AddText("    ", new XFont("Arial", size, style));
                }
                if (block)
                {
                    FlushLine();
                }
            }

            private void AddText(string text, XFont font)
            {
                var height = font.GetHeight();
                foreach (var word in Regex.Split(text, @"(?<=\s)"))
                {
                    var piece = Regex.Replace(word, @"\s+", " ");
                    if (piece.Length == 0 || piece == " " && line.Count == 0)
                    {
                        continue;
                    }
                    var width = gfx.MeasureString(piece, font).Width;
                    Add(width, height, (g, left, top) => g.DrawString(piece, font, XBrushes.Black, left, top, XStringFormats.TopLeft));
                }
            }

            private void AddImage(HtmlNode node)
            {
                var attributes = node.Attributes.GroupBy(a => a.Name).ToDictionary(g => g.Key, g => g.First().Value);
                XImage image = null;
                // An image is drawn only if the handler passes an XImage to Callback before it
                // returns. A string path or any other object is dropped, and with no handler there
                // are no images. The real library can load a path or URL itself and also loads
                // images from src when no handler takes them.
                imageLoad?.Invoke(this, new HtmlImageLoadEventArgs(node.GetAttributeValue("src", string.Empty), attributes, i => image = i as XImage));
                if (image == null)
                {
                    return;
                }
                var width = node.GetAttributeValue("width", 0) > 0 ? node.GetAttributeValue("width", 0) : image.PointWidth;
                var height = node.GetAttributeValue("height", 0) > 0 ? node.GetAttributeValue("height", 0) : image.PointHeight * width / image.PointWidth;
                width = Math.Min(width, Right - config.MarginLeft);
                Add(width, height, (g, left, top) => g.DrawImage(image, left, top, width, height));
            }

            private void Add(double width, double height, Action<XGraphics, double, double> draw)
            {
                if (x + width > Right && line.Count > 0)
                {
                    FlushLine();
                }
                line.Add((width, height, draw));
                x += width;
            }

            private void FlushLine()
            {
                if (line.Count == 0)
                {
                    return;
                }
                var height = line.Max(i => i.Height);
                if (y + height > pageSize.Height - config.MarginBottom && y > config.MarginTop)
                {
                    NewPage();
                }
                var left = (double)config.MarginLeft;
                foreach (var item in line)
                {
                    item.Draw(gfx, left, y + height - item.Height);
                    left += item.Width;
                }
                line.Clear();
                x = config.MarginLeft;
                y += height;
            }
        }

        /// <summary>Every family as DejaVu Sans (Debian's fonts-dejavu-core), with its bold and oblique faces.</summary>
        private sealed class DejaVuFontResolver : IFontResolver
        {
            public const string Folder = "/usr/share/fonts/truetype/dejavu";

            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic) =>
                new FontResolverInfo("DejaVuSans" + (isBold ? "-Bold" : string.Empty) + (isItalic ? (isBold ? "Oblique" : "-Oblique") : string.Empty));

            public byte[] GetFont(string faceName) => File.ReadAllBytes(Path.Combine(Folder, faceName + ".ttf"));
        }
    }
}
