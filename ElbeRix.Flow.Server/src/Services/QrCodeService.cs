/*
 * Produces a 200-pixel square QR code bitmap for a URL and keeps it in the injected store, so
 * later calls get the stored image back.
 */
using System.Drawing;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

namespace ElbeRix.Flow.Server.Services;

public class QrCodeService
{
    public IStore<Bitmap> Store { get; }

    public QrCodeService(IStore<Bitmap> store)
    {
        Store = store;
    }

    public Bitmap GenerateQrCode(string baseUrl)
    {
        // Once the store holds a bitmap, the baseUrl passed to later calls has no effect.
        return Store.GetOrPut(() => Generate(baseUrl, 200));
    }

    private Bitmap Generate(string url, int sideLength)
    {
        try
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = sideLength,
                    Height = sideLength
                }
            };

            return writer.Write(url);
        }
        catch
        {
            // Any encoding failure returns a blank bitmap of the same size instead of throwing.
            return new Bitmap(sideLength, sideLength);
        }
    }
}
