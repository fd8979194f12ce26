/*
 * Records a named log point with its timestamp, workflow name and string pairs.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedLogPoint
    {
        /// <summary>
        /// An array of pairs rather than a dictionary, so keys can repeat.
        /// </summary>
        public KeyValuePair<string, string>[] Data { get; set; }
        public string Name { get; set; }
        public DateTime TimeStamp { get; set; }
        public string WorkflowName { get; set; }
    }
}
