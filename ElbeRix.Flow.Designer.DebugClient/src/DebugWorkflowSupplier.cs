/*
 * Supplies the single workflow being debugged to the engine. It exposes no shared workflow
 * headers, returns its workflow only when the requested version equals that workflow's Version,
 * and throws ProgrammerSanityException for any other version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.DebugClient
{
    public class DebugWorkflowSupplier : IWorkflowSupplier
    {
        public DebugWorkflowSupplier(Workflow workflow)
        {
            _workflow = workflow;
        }

        private readonly Workflow _workflow;

        public IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders => Enumerable.Empty<SharedWorkflowHeader>();

        public ValueTask<Workflow> SupplyWorkflowAsync(Guid version)
        {
            if (_workflow.Version != version)
            {
                throw new ProgrammerSanityException("Wrong workflow version requested.");
            }

            return new ValueTask<Workflow>(_workflow);
        }
    }
}
