/*
 * Three availability levels with explicit values 0, 1 and 2, so casts to and from Int32 stay
 * fixed.
 */
namespace ElbeRix.Flow.Designer.Model.ApplicationMetaDataListValues
{
    public enum FlowHomeAvailabilityLevel
    {
        Public = 0,
        Restricted = 1,
        Private = 2
    }
}
