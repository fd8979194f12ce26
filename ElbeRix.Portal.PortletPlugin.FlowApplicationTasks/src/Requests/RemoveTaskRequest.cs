/*
 * Routes POST /plugins/removeTask, identifying the task by its handover and process identities.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{

    [NServiceKit.ServiceHost.Route("/plugins/removeTask", "POST")]
    public class RemoveTaskRequest
    {
        public Guid HandoverIdentity { get; set; }
        public Guid ProcessIdentity { get; set; }
    }
}
