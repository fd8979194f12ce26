/*
 * Holds one login offered for reassignment and its display name.
 */
namespace ElbeRix.Portal.PortletPlugin.FlowApplicationTasks.Results
{
    public class LoginToReassign
    {
        public string Login { get; set; }

        public string FullName { get; set; }
    }
}
