/*
 * Three operation modes; migration picks Design, or DesignAndMerge given an append script.
 */
namespace ElbeRix.Flow.Connector.Html2Pdf
{
    public enum Html2PdfOperationMode
    {
        Design,
        DesignAndMerge,
        Merge
    }
}
