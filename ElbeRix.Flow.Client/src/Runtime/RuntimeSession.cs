using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Remote;
using ElbeRix.Flow.Client.Runtime.Suitcases;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Engine.Model;

namespace ElbeRix.Flow.Client.Runtime
{
    /// <summary>
    /// Runtime work of a client session against the server: treasures a client run made are uploaded before the
    /// server needs them. Also maps the client kinds between the server's and the engine's terms.
    /// </summary>
    public class RuntimeSession
    {
        private readonly IFlowSession session;

        private RuntimeSession(IFlowSession session)
        {
            this.session = session;
            StorageManager = new ClientStorageManager();
        }

        public ClientStorageManager StorageManager { get; }

        public static Task<RuntimeSession> Create(IFlowSession session) => Task.FromResult(new RuntimeSession(session));

        /// <summary>
        /// Puts the vault's data of the treasure on the server (PutTreasure), unless the server has it already; the
        /// coordinator then knows it is there.
        /// </summary>
        public async Task UploadTreasureAndUpdateVault(Guid treasureId, Guid? processIdentity, LocalVault vault, SuitcaseStorageCoordinator coordinator)
        {
            if (coordinator.IsOnServer(treasureId) || !vault.ContainsTreasure(treasureId))
            {
                return;
            }

            var server = new RemoteRuntimeServer(session.FlowClient.CreateRemoteChannel(), session.FlowClient.Serializer);
            await new ServerErrorTranslationBus<IRuntimeServer<Guid>>(server, session.Translations).CallAsync((s, _) => s.PutTreasure(session.SittingKey, treasureId, processIdentity,
                async stream =>
                {
                    using (var data = await vault.ReadTreasureData(treasureId).ConfigureAwait(false))
                    {
                        await data.CopyToAsync(stream).ConfigureAwait(false);
                    }
                })).ConfigureAwait(false);
            coordinator.MarkOnServer(treasureId);
        }

        public static WorkflowClientTypes ToWorkflowClientType(SharedClientType clientType)
        {
            switch (clientType)
            {
                case SharedClientType.Web:
                    return WorkflowClientTypes.Web;
                case SharedClientType.Portal:
                    return WorkflowClientTypes.Portal;
                case SharedClientType.DESIGNER:
                    return WorkflowClientTypes.Designer;
                case SharedClientType.PUSH:
                case SharedClientType.SERVICE:
                case SharedClientType.Server:
                case SharedClientType.MiddleTier:
                case SharedClientType.FlowApi:
                case SharedClientType.ApiConnector:
                    return WorkflowClientTypes.ServerBackground;
                case SharedClientType.Mobile:
                case SharedClientType.Device:
                case SharedClientType.Android:
                case SharedClientType.Ios:
                case SharedClientType.WinCE:
                case SharedClientType.UniversalWindows:
                case SharedClientType.Local:
                    return WorkflowClientTypes.Native;
                default:
                    return WorkflowClientTypes.Unknown;
            }
        }

        public static SharedClientType ToSharedClientType(WorkflowClientTypes clientType)
        {
            switch (clientType)
            {
                case WorkflowClientTypes.Web:
                    return SharedClientType.Web;
                case WorkflowClientTypes.Portal:
                    return SharedClientType.Portal;
                case WorkflowClientTypes.Designer:
                    return SharedClientType.DESIGNER;
                case WorkflowClientTypes.Native:
                    return SharedClientType.Mobile;
                case WorkflowClientTypes.ServerBackground:
                    return SharedClientType.Server;
                default:
                    return SharedClientType.ClientUnknown;
            }
        }

        /// <summary>The size classes are numbered alike on both sides (native device, phone, tablet, desktop).</summary>
        public static SharedClientSize ToSharedClientSize(WorkflowClientSizes clientSize) => (SharedClientSize)(int)clientSize;

        public static WorkflowClientSizes ToWorkflowClientSize(SharedClientSize clientSize) => (WorkflowClientSizes)(int)clientSize;
    }

    /// <summary>The client's storages of a runtime session.</summary>
    public class ClientStorageManager
    {
        public SuitcaseStorageCoordinator SuitcaseStorageCoordinator { get; } = new SuitcaseStorageCoordinator();
    }
}

namespace ElbeRix.Flow.Client.Runtime.Suitcases
{
    /// <summary>Knows which treasures are on the server already (from suitcases or uploads), so they are not sent again.</summary>
    public class SuitcaseStorageCoordinator
    {
        private readonly ConcurrentDictionary<Guid, bool> onServer = new ConcurrentDictionary<Guid, bool>();

        public bool IsOnServer(Guid treasureId) => onServer.ContainsKey(treasureId);

        public void MarkOnServer(Guid treasureId) => onServer[treasureId] = true;
    }
}
