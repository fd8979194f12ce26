/*
 * A leaf node for a server object of a given ServerObjectType inside a folder. The constructor
 * sets only the type and an initial set of application names. Update later refreshes the lock
 * holder, save time, errors, schedule flag and application names from a SharedFlowServerObject.
 * Until Update runs, those values keep their defaults.
 */
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Designer.Model.Nodes
{
    public class ServerObjectTreeNode : FolderContentTreeNode
    {
        public ServerObjectTreeNode(ServerObjectType type, Guid folderIdentifier, Guid identifier, String name, HashSet<String>? applicationNames) : base(folderIdentifier, identifier, name)
        {
            Type = type;
            ApplicationNamesOrNull = applicationNames;
        }

        public ServerObjectType Type { get; }
        public String? LockedByUserOrNull { get; private set; }
        public DateTime LastSaved { get; private set; }
        public Boolean LockedByCurrentUser { get; private set; }
        public ServerObjectVersionError Errors { get; set; }
        public HashSet<String>? ApplicationNamesOrNull { get; private set; }
        public override Boolean IsLeaf => true;
        public Boolean Scheduled { get; private set; }

        public Boolean Update(SharedFlowServerObject model, String login, ServerObjectVersionError errors)
        {
            // The value returned is whether the editor changed since the last update, using
            // ordinal string equality. For example, null to "user1" or "user1" to null both give
            // true, and null to null gives false.
            Boolean isLocked = LockedByUserOrNull != model.CurrentEditor;
            LockedByUserOrNull = model.CurrentEditor;
            // The value is the check-in time of the first listed version, converted to local time.
            // With no versions it is DateTime.MinValue.
            LastSaved = model.Versions.Any() ? model.Versions.First().CheckInTimeAsLocal() : DateTime.MinValue;
            // This comparison ignores case. login must not be null, while a null CurrentEditor
            // simply gives false.
            LockedByCurrentUser = login.Equals(model.CurrentEditor, StringComparison.InvariantCultureIgnoreCase);
            Errors = errors;
            Scheduled = model.Scheduled;
            // The value is split on ';' and only odd positions that are not blank are kept. For
            // example, "a;App1;b;App2;c;" gives {App1, App2}. A missing key gives null, not an
            // empty set.
            ApplicationNamesOrNull = model.MetaData.ApplicationMetaData.TryGetValue("ApplicationName", out String applicationNameValue)
                ? applicationNameValue.Split(';').Where((value, index) => (index % 2 == 1) && String.IsNullOrWhiteSpace(value) == false).ToHashSet()
                : null;
            return isLocked;
        }
    }
}
