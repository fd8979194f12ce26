/*
 * A small tile that draws a file reference's name, with an image or document icon chosen by
 * extension, in colors that depend on whether the tile is removable. On the first left click, the
 * file's content is copied into a temporary file, and the shell opens it. Later clicks reopen that
 * same temporary file. When removable, a delete icon passes the tile to the caller's remove
 * callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Canvas;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization.Reflection;
using ElbeRix.Framework.Svg.Extensions;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Designer.DebugClient.UI.Controls
{
    public class FileGalleryItemTesterControl : UserControl
    {
        public FileReference File { get; set; }
        /// <summary>
        /// Entries are lowercase and include the dot, to match Path.GetExtension after IsImgExt
        /// lowercases it.
        /// </summary>
        private readonly List<string> _fileExtensions = [".jpg", ".png", ".bmp", ".jpeg"];
        private bool _removable = false;

        private readonly Color _borderColor;
        private readonly Color _fillColor;
        private readonly Color _imgBackColor;

        /// <summary>
        /// Stays null until the first click. After that it holds the path that later clicks reopen,
        /// so the file is read only once for each tile.
        /// </summary>
        private string _tmpFile = null;

        private IContainer components;
        private PictureBox pictureBoxRemove;

        public FileGalleryItemTesterControl(FileReference file, bool removable, Action<FileGalleryItemTesterControl> remove)
        {
            this.File = file;
            _removable = removable;
            InitializeComponent();

            // Removable tiles use green tones. Fixed tiles use grey tones.
            _borderColor = removable ? Color.FromArgb(219, 231, 197) : Color.FromArgb(223, 223, 223);
            _fillColor = removable ? Color.FromArgb(224, 240, 198) : Color.FromArgb(230, 230, 240);
            _imgBackColor = removable ? Color.FromArgb(237, 253, 209) : Color.FromArgb(243, 243, 243);

            pictureBoxRemove.Visible = removable;
            if (removable)
            {
                pictureBoxRemove.BackColor = _fillColor;
                // Only a left click removes the tile. The callback receives this control.
                pictureBoxRemove.MouseClick += (s, e) => { if (e.Button == MouseButtons.Left) { remove(this); } };
            }

            MouseClick += (s, e) =>
            {
                if(e.Button == MouseButtons.Left)
                {
                    if(_tmpFile == null)
                    {
                        // GetTempFileName gives a unique path, and ChangeExtension swaps its
                        // extension for the file's own, so the shell picks the matching
                        // application. For example, a ".tmp" path becomes ".pdf" for "report.pdf".
                        _tmpFile = Path.ChangeExtension(Path.GetTempFileName(), Path.GetExtension(file.Name));
                        using (FileStream stream = System.IO.File.Create(_tmpFile))
                        {
                            // Running Read on the thread pool and blocking for its result keeps
                            // its continuations off the UI context this handler runs on. The UI
                            // waits until the read finishes.
                            var fileStream = Task.Run(() => file.Read()).GetAwaiter().GetResult();
                            // Rewinds first, so the copy starts at the beginning of the stream
                            // whatever its current position.
                            fileStream.Seek(0, SeekOrigin.Begin);
                            fileStream.CopyTo(stream);
                        }
                    }

                    try
                    {
                        // UseShellExecute lets the operating system open the file with its
                        // associated application. Any failure, including no association, shows the
                        // error box.
                        Process.Start(new ProcessStartInfo(_tmpFile) { UseShellExecute = true });
                    }
                    catch (Exception)
                    {
                        System.Windows.Forms.MessageBox.Show("Unable to open selected file!",
                                "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                }
            };
        }

        /// <summary>
        /// For a 225×40 tile, controlWidth is 223. The border fills 223×40, the inner fill is
        /// 221×38 at (1,1), and the icon background is a 38×38 square on the left.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            var controlWidth = Width - 2;
            using (var brush = new SolidBrush(_borderColor))
                e.Graphics.FillRoundRectangle(brush, 0, 0, controlWidth, Height, 2);
            using (var brush = new SolidBrush(_fillColor))
                e.Graphics.FillRoundRectangle(brush, 1, 1, controlWidth - 2, Height - 2, 2);
            using (var brush = new SolidBrush(_imgBackColor))
                e.Graphics.FillRoundRectangle(brush, 1, 1, Height - 2, Height - 2, 2);


            var image = (IsImgExt(Path.GetExtension(File.Name)) ? Resources.icon_uploaded_image : Resources.icon_uploaded_document).SvgBytesAsBitmap(Height);
	        var destRec = new Rectangle(0, 0, Height, Height);
	        // Shrinks the square by 7 on each side, so a 40×40 box becomes 26×26 at (7,7).
	        destRec.Inflate(-7, -7);
            e.Graphics.DrawImage(image, destRec);
 
            // The text starts 5 px right of the icon square. Its width leaves 30 px on the right
            // for the remove icon; at width 225 it is 223 − 40 − 30 = 153.
            var textRec = new Rectangle(Height + 5, 5, controlWidth - Height - 30, Height - 10);
            TextRenderer.DrawText(
                e.Graphics,
                Path.GetFileName(File.Name),
                new Font("Segoe UI", 8.25f),
                textRec,
                Color.Black,
                TextFormatFlags.WordBreak | TextFormatFlags.TextBoxControl | TextFormatFlags.EndEllipsis
            );

            base.OnPaint(e);
        }

        private bool IsImgExt(string fileExt)
        {
            // Lowercasing makes ".JPG" and ".jpg" both count as images.
            return _fileExtensions.Contains(fileExt.ToLower());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            pictureBoxRemove = new PictureBox();
            ((ISupportInitialize)pictureBoxRemove).BeginInit();
            SuspendLayout();

            pictureBoxRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            pictureBoxRemove.BackColor = SystemColors.Control;
            pictureBoxRemove.Image = Resources.icon_delete;
            pictureBoxRemove.InitialImage = null;
            pictureBoxRemove.Location = new Point(202, 3);
            pictureBoxRemove.Name = "pictureBoxRemove";
            pictureBoxRemove.Size = new Size(20, 20);
            pictureBoxRemove.SizeMode = PictureBoxSizeMode.CenterImage;
            pictureBoxRemove.TabIndex = 2;
            pictureBoxRemove.TabStop = false;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(pictureBoxRemove);
            Name = "FileGalleryItemTesterControl";
            Size = new Size(225, 40);
            ((ISupportInitialize)pictureBoxRemove).EndInit();
            ResumeLayout(false);
        }
    }
}
