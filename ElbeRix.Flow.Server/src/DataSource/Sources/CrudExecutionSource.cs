/*
 * Keeps handed-over executions, the roles they are offered to and received executions as
 * documents, and packed executions as vault entries named by random hex strings. Most queries load
 * every handover document and filter in memory, by status, pegged or reserving user, roles, group
 * key or process identity. The monitoring page turns each handover into a task before filtering,
 * sorting and paging. Handovers are owned by their workflow identity and roles by their handover,
 * so a handover is deleted together with its roles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.ExtendedQuery;
using ElbeRix.Flow.Communication.DC.Monitoring;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.Vault;

namespace ElbeRix.Flow.Server.DataSource.Sources.Crud
{
    /// <summary>
    /// Handed-over executions keyed by handover identity, their roles owned by the handover, received
    /// executions keyed by execution identity; the packed executions are vault entries.
    /// </summary>
    public class CrudExecutionSource : IExecutionSource
    {
        internal const string Handover = "Handover", HandoverRole = "HandoverRole", Received = "ReceivedExecution";
        private readonly DocumentStore _store;
        private readonly VaultContainer _vaults;

        public CrudExecutionSource(DocumentStore store, VaultContainer vaults)
        {
            _store = store;
            _vaults = vaults;
        }

        /// <summary>
        /// Null and empty compare equal and case is ignored, so "abc" matches "ABC".
        /// </summary>
        private static bool Same(string? a, string? b) => string.Equals(a ?? "", b ?? "", StringComparison.OrdinalIgnoreCase);

        public IEnumerable<ServerExecutionInfo> GetExecutions(bool withArchive) => _store.All<ServerExecutionInfo>(Handover, withArchive);

        /// <summary>
        /// A non-empty PeggedUser is required, so an empty login never matches unpegged executions,
        /// even though Same treats null and empty as equal.
        /// </summary>
        public IEnumerable<ServerExecutionInfo> GetAvailableByPeggedUser(string login, bool withArchive)
            => GetExecutions(withArchive).Where(e => e.Status == SharedExecutionStatus.Available && !string.IsNullOrEmpty(e.PeggedUser) && Same(e.PeggedUser, login)).ToList();

        /// <summary>Available executions pegged to no one and offered to one of the roles.</summary>
        public IEnumerable<ServerExecutionInfo> GetAvailableByRoles(IEnumerable<string> roles, bool withArchive)
        {
            var wanted = new HashSet<string>(roles, StringComparer.OrdinalIgnoreCase);
            // Each available, unpegged execution costs one role query on the store; roles compare
            // without case.
            return GetExecutions(withArchive).Where(e => e.Status == SharedExecutionStatus.Available && string.IsNullOrEmpty(e.PeggedUser)
                && GetHandoverRoles(e.HandoverIdentity).Any(r => wanted.Contains(r.Role))).ToList();
        }

        public IEnumerable<ServerExecutionInfo> GetOngoingByReservingUser(string login, bool withArchive)
            => GetExecutions(withArchive).Where(e => e.Status == SharedExecutionStatus.Reserved && Same(e.ReservedBy, login)).ToList();

        /// <summary>
        /// Both keys are compared as text; a null group key becomes empty and so never matches.
        /// </summary>
        public IEnumerable<ServerExecutionInfo> GetByGroupKey(Guid executionGroupKey, bool withArchive)
            => GetExecutions(withArchive).Where(e => Same(e.ExecutionGroupKey?.ToString(), executionGroupKey.ToString())).ToList();

        /// <summary>
        /// Archived handovers are always included here.
        /// </summary>
        public IEnumerable<ServerExecutionInfo> GetByProcessIdentity(Guid processIdentity)
            => GetExecutions(true).Where(e => e.ProcessIdentity == processIdentity).ToList();

        public ServerExecutionInfo? GetHandoverExecutionOrNull(Guid handoverIdentity) => _store.Get<ServerExecutionInfo>(Handover, handoverIdentity.ToString());

        public void InsertHandover(ServerExecutionInfo execution) => _store.Put(Handover, execution.HandoverIdentity.ToString(), execution, execution.WorkflowIdentity.ToString());

        public void UpdateHandover(ServerExecutionInfo execution) => InsertHandover(execution);

        /// <summary>
        /// The roles are removed by their owner, the handover identity, before the handover itself.
        /// </summary>
        public void DeleteHandover(Guid handoverIdentity)
        {
            _store.DeleteByOwner(HandoverRole, handoverIdentity.ToString());
            _store.Delete(Handover, handoverIdentity.ToString());
        }

        public void InsertHandoverRoles(Guid handoverIdentity, IEnumerable<string> roles)
        {
            // A null role list stores nothing; the key handover|role means a role given twice is
            // written once.
            foreach (var role in roles ?? Enumerable.Empty<string>())
                _store.Put(HandoverRole, handoverIdentity + "|" + role, new ServerHandoverRole { HandoverIdentity = handoverIdentity, Role = role }, handoverIdentity.ToString());
        }

        public IEnumerable<ServerHandoverRole> GetHandoverRoles(Guid handoverIdentity) => _store.ByOwner<ServerHandoverRole>(HandoverRole, handoverIdentity.ToString());

        public ServerReceivedExecution? GetReceivedExecutionOrNull(Guid executionIdentity) => _store.Get<ServerReceivedExecution>(Received, executionIdentity.ToString());

        public void InsertReceivedExecution(ServerReceivedExecution receivedExecution) => _store.Put(Received, receivedExecution.ExecutionIdentity.ToString(), receivedExecution);

        public void UpdateReceivedExecution(ServerReceivedExecution receivedExecution) => InsertReceivedExecution(receivedExecution);

        public async ValueTask<string> SaveSerializedExecution(string serializedExecution)
        {
            // Format N gives 32 hex digits without hyphens; this name is what callers keep to read
            // or delete the entry later.
            var fileName = Guid.NewGuid().ToString("N");
            // Encoded as UTF-8 without a byte order mark; a null text is stored as an empty entry.
            var bytes = new UTF8Encoding(false).GetBytes(serializedExecution ?? "");
            await _vaults.Executions.WriteEntry(fileName, stream => new ValueTask(stream.WriteAsync(bytes, 0, bytes.Length)));
            return fileName;
        }

        /// <summary>The packed execution, or an empty string when none is stored under that name.</summary>
        public async ValueTask<string> GetSerializedExecution(string fileName)
        {
            // An empty or null name is handled the same way as an unknown one.
            if (string.IsNullOrEmpty(fileName) || !_vaults.Executions.ContainsEntry(fileName))
                return "";
            using (var reader = new StreamReader(await _vaults.Executions.ReadEntry(fileName), Encoding.UTF8))
                return await reader.ReadToEndAsync();
        }

        public void DeleteSerializedExecution(string fileName)
        {
            // Does nothing for an empty or unknown name; otherwise blocks the caller until the
            // vault delete finishes.
            if (!string.IsNullOrEmpty(fileName) && _vaults.Executions.ContainsEntry(fileName))
                _vaults.Executions.DeleteEntry(fileName).AsTask().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Assignee prefers the reserving user over the pegged one. Dates use the sortable "s"
        /// pattern yyyy-MM-ddTHH:mm:ss, and an unset FinishDate gives null.
        /// </summary>
        private static SharedMonitoringTask ToTask(ServerExecutionInfo e) => new SharedMonitoringTask
        {
            Created = e.CreationDate,
            Application = ByLanguage(e.Title),
            Assignee = e.ReservedBy ?? e.PeggedUser,
            CalculatedProcessIdentity = e.CalculatedProcessIdentity,
            HandoverIdentity = e.HandoverIdentity.ToString(),
            ProcessIdentity = e.ProcessIdentity.ToString(),
            Status = e.Status.ToString(),
            TaskName = ByLanguage(e.TaskName),
            WorkStarted = e.PickUpDate?.ToString("s")!,
            WorkFinished = e.FinishDate == default ? null! : e.FinishDate.ToString("s"),
            WorkflowIdentity = e.WorkflowIdentity
        };

        /// <summary>The texts of a multilanguage string by language code (the first text of a code wins).</summary>
        private static Dictionary<string, string> ByLanguage(SharedMultilanguageString? text)
            => (text?.Translations ?? new List<SharedTranslation>()).GroupBy(t => t.LanguageCode ?? "").ToDictionary(g => g.Key, g => g.First().Value);

        /// <summary>
        /// The condition reads as withFinished || (not Finished and not Done): with withFinished
        /// every execution passes, otherwise Finished and Done ones are dropped.
        /// </summary>
        private IEnumerable<ServerExecutionInfo> Open(bool withArchive, bool withFinished)
            => GetExecutions(withArchive).Where(e => withFinished || e.Status != SharedExecutionStatus.Finished && e.Status != SharedExecutionStatus.Done);

        /// <summary>One page of tasks, filtered by assignee, process identity and free text, newest first.</summary>
        public SharedExtendedQueryResponse<SharedMonitoringTask> GetPagedExecutions(SharedMonitoringTasksRequest request, int languageCount)
        {
            // An empty filter lets everything through; otherwise the filter must occur in the
            // value, case ignored, with a null value read as empty.
            bool Has(string? value, string? filter) => string.IsNullOrEmpty(filter) || (value ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0;
            bool HasText(Dictionary<string, string>? texts, string? filter) => string.IsNullOrEmpty(filter) || (texts ?? new Dictionary<string, string>()).Values.Any(v => Has(v, filter));
            // All three filters must hold. The free-text filter passes when it occurs in any
            // task-name translation, any application translation or the assignee.
            var tasks = Open(request.WithArchive, request.WithFinished).Select(ToTask)
                .Where(t => Has(t.Assignee, request.AssigneeIdentityFilter) && Has(t.CalculatedProcessIdentity, request.CalculatedProcessIdentityFilter)
                    && (HasText(t.TaskName, request.StringFieldsFilter) || HasText(t.Application, request.StringFieldsFilter) || Has(t.Assignee, request.StringFieldsFilter)))
                .OrderByDescending(t => t.Created).ToList();
            // Pages start at 1, and a number below 1 counts as 1: page 3 of size 20 skips 40 tasks
            // and takes 20. A page size of 0 or less returns every task. TotalCount is the
            // filtered count before paging.
            var page = request.PageSize <= 0 ? tasks : tasks.Skip(Math.Max(request.PageNumber - 1, 0) * request.PageSize).Take(request.PageSize).ToList();
            return new SharedExtendedQueryResponse<SharedMonitoringTask> { QueryResult = page, TotalCount = tasks.Count };
        }

        /// <summary>
        /// Returns every open, non-archived execution that carries packed public properties, each
        /// paired with its task and the packed text.
        /// </summary>
        public IEnumerable<(SharedMonitoringTask Task, string PackedPublicProperties)> GetFilteredByPublicProperties(Dictionary<string, string> propertyFilterList, string languageCode)
            => Open(false, false).Where(e => !string.IsNullOrEmpty(e.PackedPublicProperties)).Select(e => (ToTask(e), e.PackedPublicProperties)).ToList();
    }
}
