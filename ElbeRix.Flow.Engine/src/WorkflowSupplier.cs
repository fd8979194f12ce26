/*
 * Declares how the engine asks for a compiled workflow by its version Guid, asynchronously.
 */
using System;
using System.Threading.Tasks;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Engine
{
    /// <summary>Gives compiled workflows by version.</summary>
    public interface IWorkflowSupplier
    {
        ValueTask<Workflow> SupplyWorkflowAsync(Guid version);
    }
}
