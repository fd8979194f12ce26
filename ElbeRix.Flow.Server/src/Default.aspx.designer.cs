namespace ElbeRix.Flow.Server
{
    public partial class Default
    {
        /// <summary>
        /// formServerData control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlForm formServerData;

        /// <summary>
        /// PinCode control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl PinCode;

        /// <summary>
        /// ServerQRCode control.
        /// </summary>
        protected global::System.Web.UI.WebControls.Image ServerQRCode;

        /// <summary>
        /// InstallationName control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl InstallationName;

        /// <summary>
        /// InstallationVersion control.
        /// </summary>
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl InstallationVersion;
    }
}
