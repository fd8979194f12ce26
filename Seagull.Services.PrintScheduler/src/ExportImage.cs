using Seagull.Services.PrintScheduler.Contracts;
using System;
using System.Drawing;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Export Image properties
    /// </summary>
    public class ExportImage
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName
        {
            // Returns whatever the setter last stored; before any assignment, as after the
            // internal parameterless constructor, this is null.
            get
            {
                return _fileName;
            }
            set
            {
                // Null, empty and whitespace-only names are all rejected, so once set the name is
                // never blank.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The export image file name must be defined, and can not be empty or null.");
                }
                _fileName = value;
            }
        }
        private string _fileName;

        /// <summary>
        /// Gets or sets the type of the image.
        /// </summary>
        /// <value>The type of the image.</value>
        public ExportImageType ImageType { get; set; }
        /// <summary>
        /// Gets or sets the color depth of the image.
        /// </summary>
        /// <value>The color depth of the image.</value>
        public ExportColorDepth ColorDepth { get; set; }
        /// <summary>
        /// A fresh instance defaults to 72 DPI, with width and height left at 0 and the resolution
        /// source at Screen, the first enum value.
        /// </summary>
        private Resolution _imageResolution = new Resolution(72);
        /// <summary>
        /// Gets or sets the image resolution.
        /// </summary>
        /// <value>The image resolution.</value>
        public Resolution ImageResolution
        {
            get { return _imageResolution; }
            set {
                // A null assignment is not kept; it resets to the 72 DPI default, so the getter
                // never returns null.
                if (value == null)
                {
                    this._imageResolution = new Resolution(72);
                }
                else
                {
                    // Stores a copy, so later changes to the caller's object cannot reach this
                    // export; the internal copy constructor is used, so a caller cannot skip it.
                    this._imageResolution = new Resolution(value);
                }
            }
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="ExportImage"/> class.
        /// </summary>
        internal ExportImage()
        {
            // The internal constructor leaves FileName unset, so an instance made this way keeps a
            // null name until one is assigned.
            ImageType = Seagull.Services.PrintScheduler.ExportImage.ExportImageType.JPEG;
            ColorDepth = Seagull.Services.PrintScheduler.ExportImage.ExportColorDepth.ColorDepth24bit;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportImage"/> class.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public ExportImage (string fileName){
            // Goes through the property setter, so a blank name throws here before the type and
            // depth defaults are applied.
            FileName = fileName;
            ImageType = Seagull.Services.PrintScheduler.ExportImage.ExportImageType.JPEG;
            ColorDepth = Seagull.Services.PrintScheduler.ExportImage.ExportColorDepth.ColorDepth24bit;
        }

        /// <summary>
		/// internal constructor for copies within actions
		/// </summary>
		/// <param name="source"></param>
        internal ExportImage(ExportImage source)
        {
            // Re-runs the setter check, so copying a source whose name was never set throws
            // ArgumentException.
            this.FileName = source.FileName;
            this.ImageType = source.ImageType;
            this.ColorDepth = source.ColorDepth;
            // The property setter makes a copy of its own as well, so the stored resolution is a
            // copy of this copy.
            this.ImageResolution = new Resolution(source.ImageResolution);
        }

        /// <summary>
        /// Print Resolation types
        /// </summary>
        public class Resolution
        {
            /// <summary>
            /// Image Height.
            /// </summary>
            /// <value>The height.</value>
            public int Height { get; private set; }

            /// <summary>
            /// Image Width.
            /// </summary>
            /// <value>The width.</value>
            public int Width { get; private set; }

            /// <summary>
            /// Image DPI.
            /// </summary>
            /// <value>The DPI.</value>
            public int DPI { get; private set; }
            
            /// <summary>
            /// Image Resolution Source.
            /// </summary>
            /// <value>The image resolution source.</value>
            public ResolutionSource ImageResolutionSource { get; private set; }

            /// <summary>
            /// Image Resolution Properties.
            /// </summary>
            /// <param name="dpi">The dpi.</param>
            public Resolution (int dpi){
                // DPI mode: width and height are zeroed, so a later consumer can tell a DPI
                // request from a pixel-size request by which fields are non-zero.
                DPI = dpi;
                Height = 0;
                Width = 0;
            }

            /// <summary>
            /// internal constructor for copies used within actions
            /// </summary>
            /// <param name="source"></param>
            internal Resolution(Resolution source)
            {
                // A field-by-field copy; every property is a private-set int or enum, so the copy
                // shares no state with the source.
                DPI = source.DPI;
                Height = source.Height;
                Width = source.Width;
                ImageResolutionSource = source.ImageResolutionSource;
            }

            /// <summary>
            /// Image Resolution Properties.
            /// </summary>
            /// <param name="width">The width.</param>
            /// <param name="height">The height.</param>
            public Resolution(int width, int height)
            {
                // Pixel-size mode: DPI is set to 0, for example new Resolution(800, 600) gives
                // Width 800, Height 600 and DPI 0.
                Width = width;
                Height = height;
                DPI = 0;
            }

            /// <summary>
            /// Image Resolution Properties.
            /// </summary>
            /// <param name="source">The source.</param>
            public Resolution(ResolutionSource source)
            {
                // Source mode: all three numbers are zeroed, so only the source selects the
                // resolution.
                ImageResolutionSource = source;
                DPI = Height = Width = 0;
            }

            /// <summary>
            /// Image Resolution Source
            /// </summary>
            public enum ResolutionSource { 
                /// <summary>
                /// The screen
                /// </summary>
                Screen, 
                /// <summary>
                /// The printer
                /// </summary>
                Printer 
            }

            /// <summary>
            /// Converts to resolution properties.
            /// </summary>
            /// <returns>ResolutionProperties.</returns>
            internal ResolutionProperties ConvertToResolutionProperties(){
                // Numeric fields are copied unchanged; a zero means that mode is not in use, as
                // set by the constructors.
                ResolutionProperties resolution = new ResolutionProperties();
                resolution.DPI = DPI;
                resolution.Height = Height;
                resolution.Width = Width;
                // Only the two known sources are mapped; any other value leaves the contract's
                // ImageResolution at its default.
                switch (ImageResolutionSource){
                    case Resolution.ResolutionSource.Screen:
                        resolution.ImageResolution = Contracts.ImageResolution.Screen;
                        break;
                    case Resolution.ResolutionSource.Printer:
                        resolution.ImageResolution = Contracts.ImageResolution.Printer;
                        break;
                }
                return resolution;
            }
        }
        /// <summary>
        /// Export Image Color Depth
        /// </summary>
        public enum ExportColorDepth
        {
            /// <summary>
            /// The mono
            /// </summary>
            Mono = 0,
            /// <summary>
            /// The color depth16
            /// </summary>
            ColorDepth16 = 1,
            /// <summary>
            /// The color depth256
            /// </summary>
            ColorDepth256 = 2,
            /// <summary>
            /// The color depth24bit
            /// </summary>
            ColorDepth24bit = 4
        }

        /// <summary>
        /// Export Image Image Types
        /// </summary>
        public enum ExportImageType
        {
            /// <summary>
            /// The JPEG
            /// </summary>
            JPEG = 0,
            /// <summary>
            /// The TIFF
            /// </summary>
            TIFF = 1,
            /// <summary>
            /// The GIF
            /// </summary>
            GIF = 2,
            /// <summary>
            /// The PNG
            /// </summary>
            PNG = 3,
            /// <summary>
            /// The PSD
            /// </summary>
            PSD = 4,
            /// <summary>
            /// The CLP
            /// </summary>
            CLP = 5,
            /// <summary>
            /// The CUT
            /// </summary>
            CUT= 6,
            /// <summary>
            /// The EMF
            /// </summary>
            EMF = 8,
            /// <summary>
            /// The EPS
            /// </summary>
            EPS= 9,
            /// <summary>
            /// The EXF
            /// </summary>
            EXF= 10,
            /// <summary>
            /// The FLC
            /// </summary>
            FLC = 11,
            /// <summary>
            /// The FPX
            /// </summary>
            FPX = 12,
            /// <summary>
            /// The IMG
            /// </summary>
            IMG = 13,
            /// <summary>
            /// The IFF
            /// </summary>
            IFF = 14,
            /// <summary>
            /// The CMP
            /// </summary>
            CMP = 15,
            /// <summary>
            /// The CIN
            /// </summary>
            CIN = 16,
            /// <summary>
            /// The AWD
            /// </summary>
            AWD = 17,
            /// <summary>
            /// The MSP
            /// </summary>
            MSP = 18,
            /// <summary>
            /// The PCX
            /// </summary>
            PCX= 19,
            /// <summary>
            /// The PSP
            /// </summary>
            PSP = 20,
            /// <summary>
            /// The PBM
            /// </summary>
            PBM = 21,
            /// <summary>
            /// The PGM
            /// </summary>
            PGM = 22,
            /// <summary>
            /// The PPM
            /// </summary>
            PPM = 23,
            /// <summary>
            /// The SCT
            /// </summary>
            SCT = 24,
            /// <summary>
            /// The SGI
            /// </summary>
            SGI = 25,
            /// <summary>
            /// The SFF
            /// </summary>
            SFF = 26,
            /// <summary>
            /// The RAS
            /// </summary>
            RAS = 27,
            /// <summary>
            /// The TGA
            /// </summary>
            TGA = 28,
            /// <summary>
            /// The BMP
            /// </summary>
            BMP = 29,
            /// <summary>
            /// The WFX
            /// </summary>
            WFX = 30,
            /// <summary>
            /// The WMF
            /// </summary>
            WMF = 31,
            /// <summary>
            /// The WPG
            /// </summary>
            WPG = 32,
            /// <summary>
            /// The XWD
            /// </summary>
            XWD = 33,
            /// <summary>
            /// The XBM
            /// </summary>
            XBM = 34
        }


    }
}
