using System.Linq;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Designer.Extensions
{
    public static class ObjectExtensions
    {
        /// <summary>The object as a T, or null when it is none.</summary>
        public static T As<T>(this object value) where T : class => value as T;

        /// <summary>The object cast to T (throws when it is none).</summary>
        public static T Cast<T>(this object value) => (T)value;

        /// <summary>The columns of a table as a variable space of their own (null for no table).</summary>
        public static IVariableSpace ToVariableSubspace(this TableVariable table)
            => table == null ? null : new WorkflowVariableCollection(table.Members.Values.ToList());
    }
}
