/*
 * Builds the Autofac container for the storage services once per process. Create stores the
 * singleton Instance before calling the base Run, and any later call returns at once because
 * Instance is already set. Register wires per-request stack services, two keyed SQLite session
 * factories, and a unit of work per database bound to its factory by key. It then adds the domain
 * services, the file provider and the logger.
 */
using Autofac;
using ElbeRix.Flow.Storage.Services.Repositories;
using ElbeRix.Flow.Storage.Services.Services;
using ElbeRix.Flow.Storage.Services.StackServices;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Framework.FileProvider;

namespace ElbeRix.Flow.Storage.Services.Misc
{
    public class Bootstrapper : AutofacBootstraper
    {
        /// <summary>
        /// Private, so instances come only through Create.
        /// </summary>
        private Bootstrapper()
        { 
        }

        public static void Create()
        {
            if (Instance != null)
            {
                return;
            }

            Instance = new Bootstrapper();
            Run();
        }
        
        protected override void Register()
        {
            Builder.RegisterType<DocumentTreeStackService>().InstancePerRequest();
            Builder.RegisterType<DocumentListStackService>().InstancePerRequest();
            Builder.RegisterType<DocumentStackService>().InstancePerRequest();
            Builder.RegisterType<RoleStackService>().InstancePerRequest();
            Builder.RegisterType<PostStackService>().InstancePerRequest();
            Builder.RegisterType<CommentStackService>().InstancePerRequest();
            
            // The lambdas run on first resolve, and SingleInstance keeps each factory for the
            // container's life. The keys let two factories of the same type coexist.
            Builder.Register(c => DocumentStorageDatabaseConfigurator.BuildSessionFactory()).Keyed<NHibernate.ISessionFactory>("documentStorage").SingleInstance();
            Builder.Register(c => PostStorageDatabaseConfigurator.BuildSessionFactory()).Keyed<NHibernate.ISessionFactory>("postStorage").SingleInstance(); 

            // The parameter rule matches the constructor's ISessionFactory argument and supplies
            // the documentStorage factory. Each request therefore gets its own unit of work, with
            // its own session on the document database; PostUnitOfWork below does the same with
            // postStorage.
            Builder.RegisterType<DocumentStorageUnitOfWork>().WithParameter((pi, ctx) => pi.ParameterType == typeof(NHibernate.ISessionFactory), (pi, ctx) => ctx.ResolveKeyed<NHibernate.ISessionFactory>("documentStorage")).InstancePerRequest();

            Builder.RegisterType<PostUnitOfWork>().WithParameter((pi, ctx) => pi.ParameterType == typeof(NHibernate.ISessionFactory), (pi, ctx) => ctx.ResolveKeyed<NHibernate.ISessionFactory>("postStorage")).InstancePerRequest();         

            // No lifetime is given, so Autofac's default applies: a new instance per resolve.
            Builder.RegisterType<DocumentService>().As<IDocumentService>();
            Builder.RegisterType<NodeService>().As<INodeService>();
            Builder.RegisterType<DocumentListService>().As<IDocumentListService>();
            Builder.RegisterType<RoleService>().As<IRoleService>();
            Builder.RegisterType<PostService>().As<IPostService>();

            Builder.RegisterType<FileSystemFileProvider>().As<IFileProvider>().InstancePerRequest();
            Builder.RegisterType<Log4NetLogger>().As<INcLogger>().SingleInstance();
        }
    }
}
