using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Connector.UI.Html2Pdf
{
    /// <summary>
    /// Current context for the Html2Pdf UI.
    /// </summary>
    public class Html2PdfCurrent
    {
        /// <summary>
        /// Gets or sets the variable space.
        /// </summary>
        public static IVariableSpace VariableSpace { get; set; }
    }
}
