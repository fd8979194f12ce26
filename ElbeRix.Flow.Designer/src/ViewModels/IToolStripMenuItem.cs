/*
 * A menu entry with name, text and enabled state. It has a synchronous action and an asynchronous
 * delegated action, each guarded by its own flag, and it can hold sub items.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.ViewModels
{
    public interface IToolStripMenuItem
    {
        string Name { get; }
        string Text { get; }
        bool Enabled { get; }

        void Action();
        bool HasAction { get; }

        bool HasDelegatedAction { get; }
        Task DelegatedAction();

        IEnumerable<IToolStripMenuItem> SubItems { get; }
    }
}
