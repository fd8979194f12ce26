using System;
using System.Drawing;

namespace Seagull.Services.PrintScheduler
{
    /// <summary>
    /// Export Image Template
    /// </summary>
    public class ExportImageTemplate : ExportImage
    {
        /// <summary>
        /// Backing field shared with the hidden FileName property, so both names read and write one
        /// value.
        /// </summary>
        private string _fileNameTemplate;
        /// <summary>
        /// Gets or sets the file name template.
        /// </summary>
        /// <value>The file name template.</value>
        public string FileNameTemplate
        {
            get
            {
                return _fileNameTemplate;
            }
            set
            {
                // Same blank check as ExportImage.FileName, so a template can never be stored
                // empty.
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The export image file name template must be defined, and can not be empty or null.");
                }
                _fileNameTemplate = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public new string FileName 
        {
            get
            {
                // Hides the base FileName, so the base field stays unset; code that reads FileName
                // through an ExportImage reference sees null.
                return FileNameTemplate;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    throw new ArgumentException("The export image file name must be defined, and can not be empty or null.");
                }
                // Writes through FileNameTemplate, so the check there runs as well as the one
                // above.
                FileNameTemplate = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [include margins].
        /// </summary>
        /// <value><c>true</c> if [include margins]; otherwise, <c>false</c>.</value>
        public bool IncludeMargins { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [include border].
        /// </summary>
        /// <value><c>true</c> if [include border]; otherwise, <c>false</c>.</value>
        public bool IncludeBorder { get; set; }

        /// <summary>
        /// Gets or sets the background color.
        /// </summary>
        /// <value>The color of the background.</value>
        public Color BackgroundColor { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExportImageTemplate"/> class.
        /// </summary>
        /// <param name="fileNameTemplate">The file name template.</param>
        public ExportImageTemplate(string fileNameTemplate)
        {
            // The base parameterless constructor has already set JPEG and 24-bit colour; this adds
            // the template-specific defaults, with a border included and margins left out.
            FileNameTemplate = fileNameTemplate;
            IncludeMargins = false;
            IncludeBorder = true;
            BackgroundColor = Color.White;
        }
    }
}
