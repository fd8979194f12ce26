/*
 * Shows the current branding logo from the admin presenter and lets the user upload a PNG, save a
 * built-in default logo, or delete the logo. ProvidePresenter must run before anything reaches the
 * server; until then ShowLogo returns without a call. Upload, default and delete each send one
 * presenter call through the progress service and then call ShowLogo again, so the picture,
 * file-name text and remove button always come from a fresh fetch. Failures are shown in message
 * boxes and never rethrown to the caller.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Elberix.Flow.Studio.Common;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Designer.Presenter;

namespace ElbeRix.Flow.Designer.Controls.Branding
{
    public partial class BrandingLogo : UserControl
    {
        private IBasicAdminPresenter _basicAdminPresenter;
        private ProgressService _progressService;

        public BrandingLogo()
        {
            InitializeComponent();
        }

        public void ProvidePresenter(IBasicAdminPresenter basicAdminPresenter)
        {
            _basicAdminPresenter = basicAdminPresenter ?? throw new ArgumentNullException(nameof(basicAdminPresenter));
            // Every presenter call below is wrapped by this service, so it exists only once a
            // presenter has been provided.
            _progressService = new ProgressService(this, 6);
        }

        private void ShowControls()
        {
            uploadLogoButton.Visible = true;
            defaultLogoButton.Visible = true;
            removeLogoButton.Visible = true;
            logoUrl.Visible = true;
            logoPictureBox.Visible = true;
            logoLabel.Visible = true;
        }

        /// <summary>
        /// The three buttons stay hidden until a logo is fetched. base.OnLoad runs only after the
        /// fetch completes, so Load subscribers see the filled-in control.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            uploadLogoButton.Image = ImageManager.GetImage("Resources", "upload.png");
            defaultLogoButton.Image = ImageManager.GetImage("Resources", "defaultLogo.png");
            removeLogoButton.Image = ImageManager.GetImage("Resources", "trash.png");

            uploadLogoButton.Visible = false;
            defaultLogoButton.Visible = false;
            removeLogoButton.Visible = false;

            await ShowLogo();
            base.OnLoad(e);
        }

        private async Task ShowLogo()
        {
            try
            {
                // Reached when ProvidePresenter has not been called yet; the control keeps its
                // designer state with the buttons hidden.
                if (_basicAdminPresenter == null || _progressService == null)
                {
                    return;
                }

                var sharedLogo = await _progressService.ExecuteWithProgress(_basicAdminPresenter.GetLogo());
                // A null logo leaves every control as it was.
                if (sharedLogo == null)
                {
                    return;
                }

                ShowControls();

                logoUrl.Text = string.IsNullOrEmpty(sharedLogo.FileName) ? "No logo uploaded" : $"Logo file name: {sharedLogo.FileName}";
                // The remove button appears only when a file name exists, and its Tag carries the
                // identifier that RemoveLogoClick reads back.
                removeLogoButton.Visible = !string.IsNullOrEmpty(sharedLogo.FileName);
                removeLogoButton.Tag = sharedLogo.Identifier;

                // The image is copied into a new Bitmap so the disposed original does not leave
                // the picture box holding a disposed image.
                using var img = await GetLogoImage();
                logoPictureBox.Image = new Bitmap(img);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Show logo error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async Task<Image> GetLogoImage()
        {
            // The placeholder is kept unless GetLogoContent invokes the callback with a stream.
            Image image = ImageManager.GetImage("Resources", "no_image.png");
            await _basicAdminPresenter.GetLogoContent(stream => image = Image.FromStream(stream));

            // Both sides must be strictly smaller than the box. A 100x50 logo in the 240x120 box
            // is centred at its own size, while a 300x50 logo fails the width test and is zoomed
            // to fit.
            if (image.Width < logoPictureBox.Width && image.Height < logoPictureBox.Height)
            {
                logoPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            }
            else
            {
                logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            }

            return image;
        }

        private async Task UploadLogo(OpenFileDialog openFileDialog)
        {
            // The whole file is buffered in memory. SafeFileName gives the name without its folder
            // path.
            using var memory = new MemoryStream();
            using var stream = openFileDialog.OpenFile();
            await stream.CopyToAsync(memory);

            var sharedLogo = new SharedLogo
            {
                FileName = openFileDialog.SafeFileName,
                Data = memory.ToArray()
            };

            if (_basicAdminPresenter != null)
            {
                await _progressService.ExecuteWithProgress(_basicAdminPresenter?.SaveLogo(sharedLogo));
            }

            // The logo is re-fetched even when no presenter is set, and ShowLogo then returns
            // early.
            await ShowLogo().ConfigureAwait(false);
        }

        private async void UploadLogoClick(object sender, EventArgs e)
        {
            try
            {
                var openFileDialog = new OpenFileDialog
                {
                    Filter = "Image files (*.png)|*.png"
                };

                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The dialog filter only limits which files are listed, so a typed name is
                    // checked here. Throwing routes the problem to the message box below.
                    if (!openFileDialog.FileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    {
                        throw new Exception("The file format you've uploaded is not supported.\n\nSupported file format is .png");
                    }
                    // The upload is awaited, so its exceptions reach the catch below.
                    await UploadLogo(openFileDialog);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Upload error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private async void DefaultLogoClick(object sender, EventArgs e)
        {
            using var memory = new MemoryStream();

            // The built-in image is re-encoded as PNG and saved under a fixed file name, just like
            // an upload.
            var defaultLogo = ImageManager.GetImage("Resources", "action_bar_logo.png");
            using var stream = ImageToStream(defaultLogo, ImageFormat.Png);

            await stream.CopyToAsync(memory);

            var sharedLogo = new SharedLogo
            {
                FileName = "default_logo.png",
                Data = memory.ToArray()
            };

            if (_basicAdminPresenter != null)
            {
                try
                {
                    await _progressService.ExecuteWithProgress(_basicAdminPresenter?.SaveLogo(sharedLogo));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Default logo error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Returning skips the refresh, so the previous logo stays on screen after a
                    // failed save.
                    return;
                }
            }

            await ShowLogo().ConfigureAwait(false);
        }

        private void RemoveLogoClick(object sender, EventArgs e)
        {
            var pictureBox = sender as PictureBox;
            if (pictureBox == null)
            {
                return;
            }
            // The Tag holds the Guid that ShowLogo stored from the fetched logo.
            var identifier = (Guid)pictureBox.Tag;

            DeleteLogo(identifier);
        }

        private async void DeleteLogo(Guid identifier)
        {
            // Nothing is deleted unless the user answers Yes.
            var dialog = MessageBox.Show("Do you really want to delete logo?", "Delete Logo", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialog != DialogResult.Yes)
            {
                return;
            }

            if (_basicAdminPresenter != null)
            {
                try
                {
                    await _progressService.ExecuteWithProgress(_basicAdminPresenter?.DeleteLogo(identifier));
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Delete logo error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }
            await ShowLogo();
        }

        /// <summary>
        /// The caller owns and disposes the returned stream.
        /// </summary>
        private static Stream ImageToStream(Image image, ImageFormat format)
        {
            var memoryStream = new MemoryStream();
            image.Save(memoryStream, format);
            // Rewinding is required, because without it the caller's CopyToAsync would start at
            // the end and copy no bytes.
            memoryStream.Position = 0L;
            return memoryStream;
        }

        /// <summary>
        /// The three hover handlers swap in the hover image and attach a tooltip. A new ToolTip
        /// object is created on each mouse enter.
        /// </summary>
        private void RemoveLogoMouseOver(object sender, EventArgs e)
        {
            removeLogoButton.Image = ImageManager.GetImage("Resources", "trash_hover.png");

            var removeLogoToolTip = new ToolTip();
            removeLogoToolTip.SetToolTip(removeLogoButton, "Remove logo");
        }

        private void RemoveLogoMouseLeave(object sender, EventArgs e)
        {
            removeLogoButton.Image = ImageManager.GetImage("Resources", "trash.png");
        }

        private void UploadLogoMouseOver(object sender, EventArgs e)
        {
            uploadLogoButton.Image = ImageManager.GetImage("Resources", "upload_hover.png");

            var uploadLogoToolTip = new ToolTip();
            uploadLogoToolTip.SetToolTip(uploadLogoButton, "Upload new logo");
        }

        private void UploadLogoMouseLeave(object sender, EventArgs e)
        {
            uploadLogoButton.Image = ImageManager.GetImage("Resources", "upload.png");
        }

        private void DefaultLogoMouseOver(object sender, EventArgs e)
        {
            defaultLogoButton.Image = ImageManager.GetImage("Resources", "defaultLogo_hover.png");

            var defaultLogoToolTip = new ToolTip();
            defaultLogoToolTip.SetToolTip(defaultLogoButton, "Set default logo");
        }

        private void DefaultLogoMouseLeave(object sender, EventArgs e)
        {
            defaultLogoButton.Image = ImageManager.GetImage("Resources", "defaultLogo.png");
        }
    }
}
