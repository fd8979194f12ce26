/*
 * Serializable step configuration with no fields, so it stores no settings of its own.
 */
using System;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Designer.StepConfiguration
{
    [Serializable]
    public class ScannerEventConfiguration
    {

        public ScannerEventConfiguration()
        {
        }
    }
}
