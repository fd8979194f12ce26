/*
 * Renders a value as a barcode bitmap through ZXing, with size, margin, colours and caption font
 * fixed once in the constructor. The constructor takes each optional setting as a string and keeps
 * the default when the string is blank or fails to parse. Generate builds a new writer on each
 * call from these settings. A background left at the LimeGreen default becomes transparent in the
 * returned bitmap.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ZXing;
using ZXing.Common;
using ZXing.OneD;
using ZXing.Rendering;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
  public class Html2PdfBarcodeGenerator
  {
    private int Width { get; }
    private int Height { get; }
    private int Margin { get; }
    private BarcodeFormat Format { get; }
    private Color ForegroundColor { get; } = Color.Black;
    /// <summary>
    /// LimeGreen acts as a marker colour, because Generate turns pixels of this colour transparent.
    /// </summary>
    private Color BackgroundColor { get; } = Color.LimeGreen;
    private Font TextFont { get; } = new Font("Arial", 10, FontStyle.Regular);
    private bool IncludeText { get; } = true;

    public Html2PdfBarcodeGenerator(BarcodeFormat format, int width, int height, int margin, string foregroundColorHex = "", string backgroundColorHex = "", string includeText = "", string textFont = "", string textSize = "", string fontStyle = "")
    {
      this.Margin = margin;
      this.Format = format;
      this.Width = width;
      this.Height = height;
      if (!string.IsNullOrWhiteSpace(foregroundColorHex))
      {
        try
        {
          // The hex input is trimmed and given exactly one leading '#', so "ff0000" and "#ff0000"
          // both become "#ff0000" before parsing.
          foregroundColorHex = "#" + foregroundColorHex.Trim().TrimStart('#');
          this.ForegroundColor = ColorTranslator.FromHtml(foregroundColorHex);
        }
        catch { }
      }
      if (!string.IsNullOrWhiteSpace(backgroundColorHex))
      {
        try
        {
          backgroundColorHex = "#" + backgroundColorHex.Trim().TrimStart('#');
          this.BackgroundColor = ColorTranslator.FromHtml(backgroundColorHex);
        }
        catch { }
      }
      if (!string.IsNullOrWhiteSpace(includeText))
      {
        try
        {
          bool include;
          if (bool.TryParse(includeText, out include))
          {
            this.IncludeText = include;
          }
        }
        catch
        {
        }
      }
      // Font name, size and style are read only when the caption is shown, so with includeText
      // "false" they are ignored.
      if (this.IncludeText)
      {
        if (!string.IsNullOrWhiteSpace(textFont))
        {
          try
          {
            var fc = new FontConverter();
            Font f = fc.ConvertFromString(textFont) as Font;
            if (f == null)
            {
              return;
            }
            // Only the family is taken from the parsed font, and the current size and style are
            // kept, so the later steps can change size and style on their own.
            this.TextFont = new Font(f.FontFamily, this.TextFont.Size, this.TextFont.Style);
          }
          catch
          {
          }
        }
        if (!string.IsNullOrWhiteSpace(textSize))
        {
          try
          {
            float size = this.TextFont.Size;
            if (float.TryParse(textSize, out float newSize))
            {
              size = newSize;
            }
            // A size within 0.1 of zero keeps the previous font, so "0" leaves the 10-point
            // default in place.
            if (Math.Abs(size) > .1)
            {
              this.TextFont = new Font(this.TextFont.FontFamily, size, this.TextFont.Style);
            }
          }
          catch
          {
          }
        }
        if (!string.IsNullOrWhiteSpace(fontStyle))
        {
          try
          {
            var fs = this.TextFont.Style;
            // Enum.TryParse is case-sensitive here, so "Bold" sets the style but "bold" leaves it
            // unchanged.
            if (Enum.TryParse(fontStyle, out FontStyle newFs))
            {
              fs = newFs;
            }
            this.TextFont = new Font(this.TextFont.FontFamily, this.TextFont.Size, fs);
          }
          catch
          {
          }
        }
      }
    }

    public Bitmap Generate(string value)
    {
      return GenerateBarCodeSynchronously(value);
    }

    private Bitmap GenerateBarCodeSynchronously(string value)
    {
      var barcodeWriter = new BarcodeWriter
      {
        Format = this.Format,
        Options =
            new EncodingOptions
            {
              Height = this.Height,
              Width = this.Width,
              Margin = this.Margin,
              PureBarcode = !this.IncludeText
            },
        Renderer = new BitmapRenderer
        {
          Foreground = this.ForegroundColor,
          Background = this.BackgroundColor,
          TextFont = this.TextFont
        }
      };
      Bitmap bitmap = barcodeWriter.Write(value);
      // While the background is still the LimeGreen default, its pixels become transparent, so the
      // bars show over whatever lies behind the image.
      if (this.BackgroundColor == Color.LimeGreen)
      {
        bitmap.MakeTransparent(this.BackgroundColor);
      }
      return bitmap;
    }
  }
}
