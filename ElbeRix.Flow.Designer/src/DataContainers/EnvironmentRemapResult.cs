/*
 * Holds the result of an environment remap: workflow container data as a string plus a connector
 * mapping dictionary that starts empty.
 */
using System.Collections.Generic;

namespace ElbeRix.Flow.Designer.DataContainers
{
    public class EnvironmentRemapResult
    {
        public string WorkflowContainerData {  get; set; }
        public Dictionary<string, string> ConnectorMappingsResult {  get; set; }
        public EnvironmentRemapResult()
        {
            ConnectorMappingsResult = new Dictionary<string, string>();
        }
    }
}
