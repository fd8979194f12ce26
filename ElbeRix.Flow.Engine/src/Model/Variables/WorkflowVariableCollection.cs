/*
 * A list of variables kept unique by name that also serves as a variable space for lookups. Every
 * way of filling it, whether constructors, AddRange, AddRangeAsync or Create, goes through Add, so
 * a name that appears again replaces the earlier variable at its position. Lookups are linear
 * scans by exact name. IntersectAsync and Union build new collections and leave their inputs
 * unchanged.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Model.Variables
{
    /// <summary>
    /// A list of variables that is also a variable space. A later variable with the name of an
    /// earlier one replaces it in place.
    /// </summary>
    [Serializable]
    public class WorkflowVariableCollection : IVariableSpace
    {
        /// <summary>
        /// The only store. Since all insertions pass through Add, each name occurs here at most
        /// once, in order of first insertion.
        /// </summary>
        private readonly List<WorkflowVariable> variables = new List<WorkflowVariable>();

        public WorkflowVariableCollection()
        {
        }

        public WorkflowVariableCollection(IEnumerable<WorkflowVariable> variables)
        {
            // A null sequence gives an empty collection, and null items inside it are skipped by
            // Add.
            AddRange(variables);
        }

        public WorkflowVariableCollection(params WorkflowVariable[] variables) : this((IEnumerable<WorkflowVariable>)variables)
        {
        }

        /// <summary>Simple variables with these names.</summary>
        public WorkflowVariableCollection(IEnumerable<string> simpleVariableNames)
            : this((simpleVariableNames ?? Enumerable.Empty<string>()).Select(n => (WorkflowVariable)new SimpleVariable(n)))
        {
        }

        public WorkflowVariableCollection(params string[] simpleVariableNames) : this((IEnumerable<string>)simpleVariableNames)
        {
        }

        /// <summary>
        /// Each call returns a new instance, so callers can add to it without affecting each other.
        /// </summary>
        public static WorkflowVariableCollection Empty() => new WorkflowVariableCollection();

        public static async ValueTask<WorkflowVariableCollection> Create(IAsyncEnumerable<WorkflowVariable> variables)
        {
            var result = new WorkflowVariableCollection();
            await result.AddRangeAsync(variables).ConfigureAwait(false);
            return result;
        }

        /// <summary>The variables that every one of the spaces has (by name, with the shape of the first space).</summary>
        public static async ValueTask<WorkflowVariableCollection> IntersectAsync(IAsyncEnumerable<IVariableSpace> spaces)
        {
            WorkflowVariableCollection result = null;
            await foreach (var space in spaces.ConfigureAwait(false))
            {
                // The first space is copied whole, and each later space narrows the result to the
                // names it contains, keeping the first space's variable objects. For example,
                // spaces {a,b,c}, {b,c} and {c,d} leave {c}.
                result = result == null
                    ? new WorkflowVariableCollection(space)
                    : new WorkflowVariableCollection(result.Where(v => space.ContainsVariable(v.Name)));
            }
            // With no spaces at all, the result is an empty collection rather than null.
            return result ?? new WorkflowVariableCollection();
        }

        /// <summary>These variables, then those of <paramref name="other"/> whose names are not here yet.</summary>
        public WorkflowVariableCollection Union(IEnumerable<WorkflowVariable> other) =>
            new WorkflowVariableCollection(this.Concat(other.Where(v => !ContainsVariable(v.Name))));

        public int Count => variables.Count;

        public WorkflowVariable this[int index] => variables[index];

        public void Add(WorkflowVariable variable)
        {
            if (variable == null)
            {
                // A null variable is ignored without an error.
                return;
            }
            var index = variables.FindIndex(v => v.Name == variable.Name);
            if (index >= 0)
            {
                // Replacing in place keeps the position: adding a new "b" to [a,b,c] gives
                // [a,b',c].
                variables[index] = variable;
            }
            else
            {
                variables.Add(variable);
            }
        }

        public void AddRange(IEnumerable<WorkflowVariable> range)
        {
            foreach (var variable in range ?? Enumerable.Empty<WorkflowVariable>())
            {
                Add(variable);
            }
        }

        public async ValueTask AddRangeAsync(IAsyncEnumerable<WorkflowVariable> range)
        {
            // Items are added as they arrive, so if the stream throws, the variables already added
            // stay.
            await foreach (var variable in range.ConfigureAwait(false))
            {
                Add(variable);
            }
        }

        /// <summary>
        /// The result is true when a variable with that name was present.
        /// </summary>
        public bool Remove(string name) => variables.RemoveAll(v => v.Name == name) > 0;

        public WorkflowVariable GetVariable(string variableName) =>
            GetVariableOrNull(variableName) ?? throw new KeyNotFoundException("Cannot resolve variable '" + variableName + "'");

        /// <summary>
        /// The name match is exact and case-sensitive, and the result is null when the name is
        /// absent.
        /// </summary>
        public WorkflowVariable GetVariableOrNull(string variableName) => variables.FirstOrDefault(v => v.Name == variableName);

        public bool ContainsVariable(string variableName) => variables.Any(v => v.Name == variableName);

        public bool Contains(string variableName) => ContainsVariable(variableName);

        public IEnumerator<WorkflowVariable> GetEnumerator() => variables.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
