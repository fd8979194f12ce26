/*
 * Report filter kinds with explicit values from 0 to 10, so each name keeps its number.
 */
namespace ElbeRix.Flow.Designer.Model
{
    public enum ReportFilterEnum
    {
        ACTIVE = 0,
        TYPE = 1,
        ACCESS_LEVEL = 2,
        SYNC_SOURCE = 3,
        CREATION_DATE = 4,
        LOGIN_DATE = 5,
        FILTER_FROM_DATE = 6,
        FILTER_TO_DATE = 7,
        ROLE = 8,
        ID = 9,
        NAME = 10
    }
}
