/*
 * Records the versions started during one dependency update run, allowing at most one per server
 * object. Registering a second version for the same object throws UpdateDependencyException, and
 * so does unregistering an object and version pair that is not recorded. CreatedVersions exposes
 * the list itself, so it reflects later registrations and removals.
 */
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Designer.Model;
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Designer.Dependency;

namespace ElbeRix.Flow.Designer.Dependency
{
    public class UpdateDependencyContext
    {
        private readonly List<DesignerVersionIdentifier> createdVersionsForServerObject = new List<DesignerVersionIdentifier>();

        public IEnumerable<DesignerVersionIdentifier> CreatedVersions { get { return createdVersionsForServerObject; } }

        internal void RegisterCreatedVersion(Guid serverObjectId, Guid createdVersionIdentifier)
        {
            // The duplicate check looks only at the server object, so even a different version id
            // for the same object is rejected.
            if (createdVersionsForServerObject.Any(v => v.ServerObjectIdentifier == serverObjectId))
                throw new UpdateDependencyException("Version already created for server object.");
            createdVersionsForServerObject.Add(new DesignerVersionIdentifier(serverObjectId, createdVersionIdentifier));
        }

        internal void UnRegisterCreatedVersion(Guid serverObjectId, Guid versionId)
        {
            var versionIdentifier = createdVersionsForServerObject.FirstOrDefault(v => v.ServerObjectIdentifier == serverObjectId && v.VersionIdentifier == versionId);
            // FirstOrDefault gives the default value when no entry matches both ids, and this
            // comparison detects that case.
            if (versionIdentifier.Equals(default(DesignerVersionIdentifier)))
                throw new UpdateDependencyException("No version has been created for this server object.");
            createdVersionsForServerObject.Remove(versionIdentifier);
        }       
    }

    /// <summary>
    /// Exception type for the context's bookkeeping errors, with the standard serialization
    /// constructor. GetObjectData only defers to the base class.
    /// </summary>
    [Serializable]
    public sealed class UpdateDependencyException : Exception
    {
        public UpdateDependencyException()
        {
        }

        public UpdateDependencyException(string message) : base(message)
        {
        }

        private UpdateDependencyException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
