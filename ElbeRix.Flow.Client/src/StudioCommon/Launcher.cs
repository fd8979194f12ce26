using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using ElbeRix.Framework;

namespace Elberix.Flow.Studio.Common.Communication
{
    /// <summary>
    /// How the launcher started the Studio: the sitting it signed in and the server.
    /// </summary>
    [DataContract]
    public class StartParameters
    {
        [DataMember]
        public Guid SittingKey { get; set; }

        [DataMember]
        public string ServerAddress { get; set; }
    }

    /// <summary>
    /// The launcher's answer to a Studio that registers: the workflow to open first, if any.
    /// </summary>
    [DataContract]
    public class RegisterResponse
    {
        [DataMember]
        public Guid? WorkflowId { get; set; }
    }

    /// <summary>Service of the launcher the Studio reports its start to.</summary>
    [ServiceContract]
    public interface ILauncherService
    {
        [OperationContract]
        void LauncherOpened(StartParameters parameters);
    }

    /// <summary>The launcher's endpoint for the Studios it started (named pipe per user).</summary>
    [ServiceContract]
    public interface ILauncherBroadcast
    {
        [OperationContract]
        RegisterResponse Register(Guid id);

        [OperationContract]
        RegisterResponse Restore(Guid id, string server, string login, NcAssemblyVersion frameworkAssemblyVersion);

        [OperationContract]
        void StartupFailed(Guid id, string exMessage);

        [OperationContract]
        void Crashed(Guid id);

        [OperationContract]
        void Close(Guid id);

        [OperationContract]
        void Logout(Guid id);

        [OperationContract]
        void HideSplash();
    }

    /// <summary>The Studio's own endpoint, through which the launcher controls a running Studio.</summary>
    [ServiceContract]
    public interface IStudioService
    {
        [OperationContract]
        void BringToFront();

        [OperationContract]
        void OpenWorkflow(Guid workflowId, bool forceRefresh);

        [OperationContract]
        void HeartBeat();
    }
}
