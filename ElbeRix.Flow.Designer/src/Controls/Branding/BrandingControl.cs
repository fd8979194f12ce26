/*
 * Hosts the logo and theme sub-controls, forwards theme-edit requests from the theme list to its
 * own subscribers, and reloads the themes, showing any reload failure in a message box instead of
 * throwing.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using ElbeRix.Flow.Designer.Presenter;

namespace ElbeRix.Flow.Designer.Controls.Branding
{
    public partial class BrandingControl : UserControl
    {
        public event Action<ElbeRix.Flow.Communication.DC.Administration.Branding.SharedTheme> OnThemeEdit;

        public BrandingControl()
        {
            InitializeComponent();
        }

        public void ProvidePresenter(IBasicAdminPresenter basicAdminPresenter)
        {
            brandingLogo.ProvidePresenter(basicAdminPresenter);
            // Each call adds another subscription, so calling this twice makes a single theme edit
            // raise OnThemeEdit twice.
            brandingThemes.OnThemeEdit += OnBrandingThemesOnOnThemeEdit;
        }

        private void OnBrandingThemesOnOnThemeEdit(ElbeRix.Flow.Communication.DC.Administration.Branding.SharedTheme theme)
        {
            OnThemeEdit?.Invoke(theme);
        }

        public async Task Reload()
        {
            try
            {
                await brandingThemes.ReloadThemes();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Reload themes exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
    }
}
