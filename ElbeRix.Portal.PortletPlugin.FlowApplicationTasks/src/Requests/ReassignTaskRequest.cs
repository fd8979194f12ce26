/*
 * Routes POST /plugins/reassignTask, naming the task's handover and the login that should receive
 * it.
 */
using System;

namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Requests
{

    [NServiceKit.ServiceHost.Route("/plugins/reassignTask", "POST")]
    public class ReassignTaskRequest
    {
        public Guid HandoverIdentity { get; set; }

        public string NewPeggedUser { get; set; }
    }
}
