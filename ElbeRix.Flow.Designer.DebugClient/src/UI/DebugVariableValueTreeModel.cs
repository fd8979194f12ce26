/*
 * Supplies the variable tree of a debugger view through the Aga ITreeModel interface. Root nodes
 * come from a list that UpdateTrinkets or UpdateTrinket replaces. Children are built on demand
 * when the view expands a node: record children come from the record's dictionary, and table rows
 * are read from a reader by blocking on its async calls. Every update raises NodesRemoved for all
 * old roots, then NodesInserted for all current roots, so the view rebuilds the whole top level
 * instead of applying a diff. Child nodes carry a slash-joined path built from the names along
 * their tree path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Aga.Controls.Tree;
using ElbeRix.Flow.Engine.Runtime.Data;

namespace ElbeRix.Flow.Designer.DebugClient.UI
{
    internal class DebugVariableValueTreeModel : ITreeModel
    {
        public event EventHandler<TreeModelEventArgs> NodesChanged;

        public event EventHandler<TreeModelEventArgs> NodesInserted;

        public event EventHandler<TreeModelEventArgs> NodesRemoved;

        public event EventHandler<TreePathEventArgs> StructureChanged;

        /// <summary>
        /// Root list. It is null until the first update, and while null GetChildren yields nothing.
        /// Updates swap in a different list instead of editing this one, except that missing-path
        /// placeholders are appended after a bulk update.
        /// </summary>
        private List<DebugNamedTrinket> Trinkets { get; set; }

        public IEnumerable GetChildren(TreePath treePath)
        {
            if (Trinkets == null)
            {
                yield break;
            }
            else if (treePath.LastNode == null)
            {
                foreach (var trinket in Trinkets)
                {
                    yield return trinket;
                }
            }
            else
            {
                // The parent's path, for example "vars/order" for nodes named vars and order,
                // becomes the prefix of each child's path.
                var fullPath = BuildFullPathString(treePath);

                // Only records and tables have children; any other value yields nothing, which
                // matches IsLeaf.
                if ((treePath.LastNode as DebugNamedTrinket)?.Trinket is RecordTrinket)
                {
                    foreach (var item in ((RecordTrinket)(treePath.LastNode as DebugNamedTrinket)?.Trinket)
                        .ToTrinketDictionary())
                    {
                        yield return BuildNamedTrinketFromRecord(item, fullPath);
                    }
                }
                else
                {
                    if ((treePath.LastNode as DebugNamedTrinket)?.Trinket is TableTrinket)
                    {
                        foreach (var item in ReadTableTrinket(
                            (TableTrinket)(treePath.LastNode as DebugNamedTrinket)?.Trinket, fullPath))
                        {
                            yield return item;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Cast throws if any node on the path is not a DebugNamedTrinket.
        /// </summary>
        private string BuildFullPathString(TreePath treePath)
            => string.Join("/", treePath.FullPath.Cast<DebugNamedTrinket>().Select(node => node.Name.ToString()));

        private DebugNamedTrinket BuildNamedTrinketFromRecord(
            KeyValuePair<string, Trinket> trinket,
            string fullPath)
        {
            // For example, fullPath "vars/order" and key "Id" give "vars/order/Id".
            var itemPath = fullPath + "/" + trinket.Key;

            return DebugNamedTrinket.FromNamedTrinket(trinket.Value.ToNamedTrinket(trinket.Key), itemPath, false);
        }

        private IEnumerable<DebugNamedTrinket> ReadTableTrinket(
            TableTrinket table,
            string fullPath)
        {
            var currentRowIndex = 0;
            // Each call opens a fresh reader and waits for it on a thread-pool task, so expanding
            // the same table twice reads it again from the start.
            var reader = System.Threading.Tasks.Task.Run(async () =>
                await table.GetReader()).GetAwaiter().GetResult();

            while (System.Threading.Tasks.Task.Run(async () => await reader.Read()).GetAwaiter().GetResult())
            {
                // Rows are named by zero-based index, so the third row of "vars/items" is named
                // "[2]" with path "vars/items/[2]". The post-increment inside Format runs after
                // itemPath was built from the same value.
                var itemPath = fullPath + "/[" + currentRowIndex + "]";

                // Each row becomes a record keyed by the table's field names, so expanding a row
                // goes through the record branch of GetChildren.
                yield return DebugNamedTrinket.FromNamedTrinket(
                    new NamedTrinket(
                        string.Format("[{0}]", currentRowIndex++ ),
                        TableTrinketReaderEx.ToRecordTrinket(reader, table.FieldNames)),
                    itemPath,
                    false);
            }
        }

        /// <summary>
        /// A record is expandable even when it is empty. A table is expandable only if its first
        /// Read succeeds. Every other value, and any node that is not a DebugNamedTrinket, is a
        /// leaf.
        /// </summary>
        public bool IsLeaf(TreePath treePath)
        {
            if (treePath.LastNode is DebugNamedTrinket nt)
            {
                if (nt.Trinket is RecordTrinket)
                {
                    return false;
                }

                if (nt.Trinket is TableTrinket trinket)
                {
                    return !System.Threading.Tasks.Task.Run(async () =>
                        await HasRecords(trinket)).GetAwaiter().GetResult();
                }
            }

            return true;
        }

        /// <summary>
        /// Opens a new reader and returns the result of its first Read. ConfigureAwait(false) keeps
        /// the continuations off the caller's context, which IsLeaf blocks while waiting.
        /// </summary>
        private async System.Threading.Tasks.Task<bool> HasRecords(
            TableTrinket tableTrinket)
            => await (await tableTrinket.GetReader().ConfigureAwait(false))
                .Read().ConfigureAwait(false);

        public void UpdateTrinkets(
            List<DebugNamedTrinket> newTrinkets,
            List<string> missingPaths,
            bool isSortOperation = false,
            bool isToggleOperation = false)
        {
            HandleTrinketUpdates(newTrinkets, missingPaths, isSortOperation, isToggleOperation);
        }

        public void UpdateTrinket(DebugNamedTrinket newTrinket)
        {
            HandleSingleTrinketUpdate(newTrinket);
        }

        /// <summary>
        /// Entries are matched to old ones by equal TreePath. A plain update keeps the new list as
        /// given and sets OldTrinket on every new entry that has a match. Sort and toggle rebuild
        /// the list in the new order but reuse the old instances for matches. Toggle also keeps new
        /// entries without a match, while sort drops them.
        /// </summary>
        private void HandleTrinketUpdates(
            List<DebugNamedTrinket> newTrinkets,
            List<string> missingPaths,
            bool isSortOperation,
            bool isToggleOperation)
        {
            var oldTrinkets = this.Trinkets;
            this.Trinkets = newTrinkets;

            // On the first update there is nothing to remove, so missingPaths is ignored and only
            // the insert event fires.
            if (oldTrinkets != null)
            {
                var updatedTrinkets = new List<DebugNamedTrinket>();

                foreach (var newTrinket in newTrinkets)
                {
                    var existing = oldTrinkets.FirstOrDefault(t => t.TreePath == newTrinket.TreePath);

                    if (existing != null)
                    {
                        updatedTrinkets.Add((isSortOperation || isToggleOperation) ? existing : newTrinket);

                        if (!isSortOperation && !isToggleOperation)
                        {
                            newTrinket.OldTrinket = existing;
                        }
                    }
                    else
                    {
                        if (isToggleOperation)
                        {
                            updatedTrinkets.Add(newTrinket);
                        }
                    }
                }

                if (isSortOperation || isToggleOperation)
                {
                    this.Trinkets = updatedTrinkets;
                }

                // Each missing path becomes a placeholder root whose name and path are the path
                // itself. It is flagged MissingInSpace and appended last. In a plain update
                // Trinkets is the caller's newTrinkets list, so the placeholders are added to that
                // list too.
                var updateMissingPathTrinkets = missingPaths.Select(missingPath => new DebugNamedTrinket(
                    missingPath,
                    StringTrinket.Create("79EA425A-792B-4998-83D3-038A70DF5A13"),
                    missingPath,
                    true));
                foreach (var newTrinket in updateMissingPathTrinkets)
                {
                    newTrinket.MissingInSpace = true;
                    Trinkets.Add(newTrinket);
                }

                // Reports every old root at its old index; for example, three old roots give
                // indices 0, 1 and 2.
                NodesRemoved?.Invoke(
                this,
                new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, oldTrinkets.Count).ToArray(),
                    oldTrinkets.Cast<object>().ToArray()));
            }

            NodesInserted?.Invoke(
            this,
            new TreeModelEventArgs(
                TreePath.Empty,
                Enumerable.Range(0, Trinkets.Count).ToArray(),
                Trinkets.Cast<object>().ToArray()));
        }

        /// <summary>
        /// Replaces one root whose TreePath matches and moves it to the end of the list. An
        /// unmatched or first-ever trinket is ignored and raises no events. Editing a copy leaves
        /// the previous list intact, so it can be reported as removed.
        /// </summary>
        private void HandleSingleTrinketUpdate(DebugNamedTrinket newTrinket)
        {
            var tempTrinkets = this.Trinkets;
            var newList = new List<DebugNamedTrinket>(tempTrinkets ?? new List<DebugNamedTrinket>());

            var existing = tempTrinkets?.FirstOrDefault(t => t.TreePath == newTrinket.TreePath);

            if (existing == null)
            {
                return;
            }

            newTrinket.OldTrinket = existing;
            newList.Remove(existing);
            newList.Add(newTrinket);
            this.Trinkets = newList;

            NodesRemoved?.Invoke(
                this,
                new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, tempTrinkets.Count).ToArray(),
                    tempTrinkets.Cast<object>().ToArray()));

            NodesInserted?.Invoke(
                this,
                new TreeModelEventArgs(
                    TreePath.Empty,
                    Enumerable.Range(0, newList.Count).ToArray(),
                    newList.Cast<object>().ToArray()));
        }
    }
}
