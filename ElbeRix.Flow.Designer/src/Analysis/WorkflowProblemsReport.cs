/*
 * Holds the problems from one analysis run together with that analysis, and decides per
 * compilation target whether they stop compilation.
 */
using ElbeRix.Flow.Designer.Compilation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Analysis
{
    class WorkflowProblemsReport
    {
        /// <summary>
        /// Drains the async problem stream into a list first, so that Problems can be enumerated
        /// repeatedly.
        /// </summary>
        public static async ValueTask<WorkflowProblemsReport> Create(IAsyncEnumerable<WorkflowProblem> problems, WorkflowAnalysis analysis)
        {
            return new WorkflowProblemsReport(await problems.ToListAsync(), analysis);
        }

        public WorkflowProblemsReport(IEnumerable<WorkflowProblem> problems, WorkflowAnalysis analysis)
        {
            Problems = problems;
            UnderlyingAnalysis = analysis;
        }

        public IEnumerable<WorkflowProblem> Problems { get; }
        public WorkflowAnalysis UnderlyingAnalysis { get; }

        /// <summary>
        /// Analysis never blocks. Debug blocks on any blocker. Runtime blocks on any problem
        /// flagged BlockRuntimeCompilation, which can differ from severity. An empty list blocks
        /// nothing, and an unlisted target throws.
        /// </summary>
        public bool BlockCompilation(WorkflowCompilationTarget target)
        {
            switch (target)
            {
                case WorkflowCompilationTarget.Analysis:
                    return false;
                case WorkflowCompilationTarget.Debug:
                    return Problems.Any(p => p.IsBlocker);
                case WorkflowCompilationTarget.Runtime:
                    return Problems.Any(p => p.BlockRuntimeCompilation);
                default:
                    throw new ArgumentException("Unknown compilation target.");
            }
        }
    }
}
