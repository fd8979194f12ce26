/*
 * Kinds of arrow attachment; the only member is named route attachment.
 */
namespace ElbeRix.Flow.Designer.Data
{
    public enum ArrowAttachmentType
    {
        NamedRouteAttachment
    }
}
