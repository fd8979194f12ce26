/*
 * Declares the connector's settings, which need no authentication and hold a grouped set of four
 * page margins in DTP points.
 */
using System.ComponentModel;

namespace ElbeRix.Flow.Connector.Html2Pdf
{
  public class Html2PdfConfig : ConnectorConfiguration
  {
    public override bool RequiresAuthentication { get { return false; } }

    [UserConfigurable(
      "ElbeRix.Flow.Connector.Html2Pdf.Html2PdfDefaultMarginSettings, ElbeRix.Flow.Connector.Html2Pdf",
      1,
      "Default Margins in DTP points (1 inch = 72 points)",
      false
      )]
    [ConfigurationDataType(ConnectorConfigurationKey.DataType.Group)]
    public Html2PdfDefaultMarginSettings DefaultMarginSettings { get; set; } = new Html2PdfDefaultMarginSettings();
  }

  public class Html2PdfDefaultMarginSettings : ConnectorConfigurationSubSection
  {
    [DisplayName("Top")]
    public int MarginTop { get; set; } = 72;
    [DisplayName("Bottom")]
    public int MarginBottom { get; set; } = 72;
    [DisplayName("Left")]
    public int MarginLeft { get; set; } = 72;
    [DisplayName("Right")]
    public int MarginRight { get; set; } = 72;
  }
}
