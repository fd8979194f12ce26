/*
 * Gives the ordered choices for a process business segment, built from Consts. The Not selected
 * placeholder comes first, then every segment name in alphabetical order, from Administration to
 * Service. The list is mutable and shared by all readers.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.Model.ApplicationMetaDataListValues
{
    public static class ProcessBusinessSegmentList
    {
        public static List<string> ProcessBusinessSegment = new List<string>() 
        {
            Consts.NOT_SELECTED,
            Consts.ADMINISTRATION,
            Consts.ENGINEERING,
            Consts.FINANSE,
            Consts.HEALTHCARE,
            Consts.LOGISTICS,
            Consts.MAINTENANCE,
            Consts.MANUFACTURING,
            Consts.OTHER,
            Consts.PROJECT,
            Consts.PURCHASING,
            Consts.SALES,
            Consts.SERVICE
        };
    }
}
