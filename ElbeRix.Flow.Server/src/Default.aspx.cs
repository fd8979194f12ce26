using System;
using System.Drawing.Imaging;
using System.IO;
using ElbeRix.Flow.Server.API;
using ElbeRix.Flow.Server.Extensions;
using ElbeRix.Flow.Server.Services;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server
{
    /// <summary>
    /// Default web page for Server
    /// </summary>
    public partial class Default : System.Web.UI.Page
    {       
        /// <summary>
        /// Prefix for encoding a image as base 64. Used as value for the 'src' attribute of a image tag in html.
        /// </summary>
        const string ImageBase64param = @"data:image/png;base64,";

        /// <summary>
        /// A single instance is shared by every request to this page, so whatever the store holds
        /// is shared by all requests in the application domain.
        /// </summary>
        private static QrCodeService QrCodeService { get; } = new QrCodeService(new MemoryStore<System.Drawing.Bitmap>());
        
        /// <summary>
        /// When the page is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The server data comes from the application-wide instance built in the Global
            // constructor, so it exists before any page loads.
            var serverData = this.Context.GetAppContext().MotherShip;
            var serverConfiguration = serverData.ServerConfiguration;
            
            // When verbose info is off, none of the QR code, name, version or PIN is computed, and
            // the whole form is hidden instead.
            if (serverConfiguration.VerboseServerInfo)
            {
                var imageQrCode = QrCodeService.GenerateQrCode(serverConfiguration.PublicServerAddress);

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    // The bitmap is written as PNG to match the "image/png" data URI prefix;
                    // changing one without the other gives a broken image.
                    imageQrCode.Save(memoryStream, ImageFormat.Png);
                    var imageBytes = memoryStream.ToArray();

                    // The image is embedded inline as a data URI, so the page needs no extra
                    // request or image file.
                    ServerQRCode.ImageUrl = ImageBase64param + Convert.ToBase64String(imageBytes); 
                    
                    InstallationName.InnerText = serverConfiguration.InstallationName;
                    InstallationVersion.InnerText = GetVersionInfo(serverConfiguration);

                    // A null or empty PIN shows as blank text rather than being passed to the
                    // grouping formatter.
                    string pincode = Context.GetAppContext().MotherShip.PineCodeService.GetPinCode();
                    PinCode.InnerText = string.IsNullOrEmpty(pincode) ? string.Empty : pincode.FormatPinECodeInGroups();
                }
            }
            else
            {
                formServerData.Visible = false;
            }
            
        }

        /// <summary>
        /// Returns information on the version of Nova Flow that is used on the current installation
        /// </summary>
        /// <returns></returns>
        private static string GetVersionInfo(IServerConfiguration serverConfiguration)
        {
            // When the version is hidden this returns an empty string, so the version element
            // renders empty rather than being removed.
            return serverConfiguration.ShowServerVersion
                ? AssemblyUtil.GetAssemblyVersion(typeof(ServerConfiguration)).VersionInfo
                : string.Empty;
        }
    }
}
