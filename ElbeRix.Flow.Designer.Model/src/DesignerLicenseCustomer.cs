/*
 * An empty class with no members at all.
 */
namespace ElbeRix.Flow.Designer.Model
{
    public class DesignerLicenseCustomer
    {
    }
}
