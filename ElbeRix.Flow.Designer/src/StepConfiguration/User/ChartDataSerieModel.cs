/*
 * Holds one chart series choice: which source column supplies data and whether it is included.
 */
using System;
using ElbeRix.Flow.Designer.Util;

namespace ElbeRix.Flow.Designer.StepConfiguration.User
{
    [Serializable]
    public class ChartDataSerieModel
    {
        public DesignerVariableUsage SourceColumn { get; set; }
        public bool Include { get; set; }
    }
}
