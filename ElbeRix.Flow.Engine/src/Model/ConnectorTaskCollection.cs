using System;
using System.Collections.Generic;
using ElbeRix.Flow.Engine.Model.Machine;

namespace ElbeRix.Flow.Engine.Model
{
    /// <summary>The connector tasks of a compiled workflow by identity.</summary>
    [Serializable]
    public class ConnectorTaskCollection
    {
        public Dictionary<string, ConnectorTask> ConnectorTasks { get; } = new Dictionary<string, ConnectorTask>();

        /// <summary>Adds the tasks of <paramref name="other"/> that are not here yet.</summary>
        public void Include(ConnectorTaskCollection other)
        {
            foreach (var task in other?.ConnectorTasks ?? new Dictionary<string, ConnectorTask>())
            {
                if (!ConnectorTasks.ContainsKey(task.Key))
                {
                    ConnectorTasks.Add(task.Key, task.Value);
                }
            }
        }
    }
}
