/*
 * Builds the server's Autofac container once at startup and exposes it through a single resolver
 * object. Run creates a fresh builder, fills it through Register, builds the container into static
 * state and then hands Instance to NcDependencyResolver, so lookups made through that resolver
 * reach this container. Objects that already exist are taken from the IMotherShip passed in, and
 * the container creates the rest itself as shared singletons.
 */
using Autofac;
using ElbeRix.Flow.Server.Services.InstallationInfo;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Licensing;
using ElbeRix.Flow.Server.SharedServices.UpgradeCompanion;
using ElbeRix.Flow.Server.DataSource;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Configuration;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using IConfigurationManager = ElbeRix.Framework.Configuration.IConfigurationManager;
using ElbeRix.Framework;
using ElbeRix.Framework.DependencyInjection;
using IConfigurationProvider = ElbeRix.Framework.DotNet.Configuration.IConfigurationProvider;

namespace ElbeRix.Flow.Server.Ioc
{
    public class Bootstrapper : INcDependencyResolver
    {
        private static ContainerBuilder builder;
        /// <summary>
        /// Static, so Run and the instance methods share one container. It stays null until Build
        /// returns, so Resolve or IsRegistered called before Run fails with a
        /// NullReferenceException.
        /// </summary>
        private static IContainer container;
        private Bootstrapper()
        {
        }
        public static void Run(IMotherShip motherShip)
        {
            builder = new ContainerBuilder();
            // Every registration has to be added before Build, because the built container does
            // not see anything added to the builder afterwards.
            Register(motherShip);
            container = builder.Build();
            // This comes last so the resolver never receives Instance while the container is still
            // null.
            NcDependencyResolver.Instance.RegisterResolver(Instance);
        }
        /// <summary>
        /// The static initializer creates this object once, and the private constructor makes it
        /// the only Bootstrapper there is.
        /// </summary>
        public static Bootstrapper Instance { get; } = new Bootstrapper();
        public T Resolve<T>()
        {
            return container.Resolve<T>();
        }

        public bool IsRegistered<T>()
        {
            return container.IsRegistered<T>();
        }

        private static void Register(IMotherShip motherShip)
        {
            builder.RegisterType<JsonDotNetSerializerWithObjectTypeNameHandling>().As<ISerializerWithObjectTypeNameHandling>().SingleInstance();
            
            builder.RegisterType<Log4NetLogger>().As<INcLogger>().SingleInstance();

            // Each motherShip property is read once, here. The object it holds when Run is called
            // is the one every later Resolve returns for that interface, and later changes to the
            // property are not seen.
            builder.RegisterInstance(motherShip.EventProcessorService).As<IEventProcessorService>().SingleInstance();
            builder.RegisterInstance(motherShip.WorkflowSchedulerService).As<IWorkflowSchedulerService>().SingleInstance();
            builder.RegisterInstance(motherShip.LicenseUpdater).As<ILicenseUpdater>().SingleInstance();
            builder.RegisterInstance(motherShip.CleanUpService).As<ICleanUpService>().SingleInstance();
            builder.RegisterInstance(motherShip.UsageFileGenerator).As<IUsageFileGenerator>().SingleInstance();
            builder.RegisterInstance(motherShip.ServerInstallationInfoUpdater).As<IServerInstallationInfoUpdater>().SingleInstance();
            // A type registered with SingleInstance is constructed by the container on its first
            // resolution and then shared by every consumer.
            builder.RegisterType<DiagnosticConfiguration>().As<IDiagnosticConfiguration>().SingleInstance();
            builder.RegisterType<NcDiagnosticLogger>().As<INcDiagnosticLogger>().SingleInstance();
            builder.RegisterType<DotNetDedicatedStorageLogger>().As<INcDedicatedStorageLogger>().SingleInstance();
            builder.RegisterType<WebConfigurationProvider>().As<IConfigurationProvider>().SingleInstance();
            builder.RegisterType<DotNetConfigurationManager>().As<IConfigurationManager>().SingleInstance();
            builder.RegisterInstance(motherShip.DataSource).As<IExtendedServerDataSource>().SingleInstance();
            builder.RegisterInstance(motherShip.SyncService).As<ISyncService>();
            builder.RegisterInstance(motherShip.UpgradeCompanionService).As<IUpgradeCompanionService>().SingleInstance();
        }
    }
}
