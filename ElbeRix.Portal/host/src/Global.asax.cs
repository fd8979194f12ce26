/*
 * At application start, this builds one Autofac container from the portal's core services and from
 * what each plug-in assembly in bin contributes. When the database file did not exist yet, it
 * creates the SQLite schema and installs every plug-in, then starts the NServiceKit host over the
 * plug-in assemblies plus this one. During a request, RequestScope lazily opens one lifetime scope
 * kept in HttpContext.Items under typeof(Global). Services resolve through that scope, a response
 * filter commits its PortalUnitOfWork, and Application_EndRequest disposes it. The container has
 * to be built before RequestScope or Install is used.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Script.Serialization;
using Autofac;
using Autofac.Core.Lifetime;
using Autofac.Features.ResolveAnything;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Monitoring;
using ElbeRix.Portal.Services.Portlet;
using ElbeRix.Portal.TranslationEngine;
using Mono.Data.Sqlite;
using NServiceKit.Common.Web;
using NServiceKit.Configuration;
using NServiceKit.ServiceInterface;
using NServiceKit.WebHost.Endpoints;

namespace ElbeRix.Portal.Host
{
    /// <summary>
    /// Does the Portal's part for the portlet plug-ins and no more: loads every ElbeRix.Portal.PortletPlugin.*.dll of
    /// bin, lets each IPortletPlugin register into Autofac, installs each package and runs its migrations on a new
    /// SQLite portal database, and serves the plug-ins' routes under /plugins/ and the Portal's tab API (PortalTabs.cs) under
    /// /api/ with one Autofac scope per request.
    /// </summary>
    public class Global : HttpApplication
    {
        /// <summary>
        /// This runs as one multi-statement command, and only when the database file is new, so a
        /// change here reaches fresh databases alone; an existing file is left as it is.
        /// </summary>
        private const string Schema = @"
CREATE TABLE Plugin (Id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT NOT NULL, Description TEXT, State INTEGER NOT NULL DEFAULT 0, Type INTEGER NOT NULL DEFAULT 0);
CREATE TABLE Command (Id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT NOT NULL, CommandType INTEGER NOT NULL, PluginId INTEGER REFERENCES Plugin(Id));
CREATE TABLE Tab (Id INTEGER PRIMARY KEY AUTOINCREMENT, Code TEXT NOT NULL, Title TEXT);
CREATE TABLE Portlet (Id INTEGER PRIMARY KEY AUTOINCREMENT, PortletType TEXT NOT NULL, InternalName TEXT, Title TEXT, Configuration TEXT, TabId INTEGER REFERENCES Tab(Id));
CREATE TABLE PortletProperty (Id INTEGER PRIMARY KEY AUTOINCREMENT, PortletId INTEGER NOT NULL REFERENCES Portlet(Id), PropertyKey TEXT NOT NULL, PropertyValue TEXT);
CREATE TABLE [Translation] (Code TEXT NOT NULL, LanguageCode TEXT NOT NULL, Value TEXT, PRIMARY KEY (Code, LanguageCode));";

        /// <summary>
        /// This is assigned once in Application_Start; RequestScope and Install both read it, so
        /// using either before the build fails with a NullReferenceException.
        /// </summary>
        private static IContainer container;

        /// <summary>The Autofac scope of the current request, tagged as Autofac's web request scope (InstancePerRequest).</summary>
        public static ILifetimeScope RequestScope
        {
            get
            {
                // This needs HttpContext.Current, so it only works while a request is being
                // handled.
                var items = HttpContext.Current.Items;
                // The typeof(Global) key is shared with Application_EndRequest, which disposes
                // whatever is stored here.
                if (!(items[typeof(Global)] is ILifetimeScope scope))
                {
                    // The first access in a request creates the scope and later ones reuse it, so
                    // InstancePerLifetimeScope services such as PortalUnitOfWork are the same
                    // instance for the service and for the response filter.
                    items[typeof(Global)] = scope = container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag);
                }

                return scope;
            }
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            // The appSetting is a path relative to the application root.
            var database = Path.Combine(HttpRuntime.AppDomainAppPath, ConfigurationManager.AppSettings["portalDatabase"]);
            // This is checked before anything opens a connection, because opening a
            // SqliteConnection creates the file and would make every start look old.
            var isNew = !File.Exists(database);
            Directory.CreateDirectory(Path.GetDirectoryName(database));
            var connectionString = "Data Source=" + database;
            // This picks up every assembly in bin whose file name matches the pattern and loads
            // each one by its assembly name.
            var plugins = Directory.GetFiles(HttpRuntime.BinDirectory, "ElbeRix.Portal.PortletPlugin.*.dll")
                .Select(file => Assembly.Load(AssemblyName.GetAssemblyName(file))).ToArray();

            var builder = new ContainerBuilder();
            // This is a factory, so each consumer gets its own new connection, all of them to the
            // same database file.
            builder.RegisterInstance<Func<DbConnection>>(() => new SqliteConnection(connectionString));
            // One unit of work per scope: per request, or per plug-in during Install.
            builder.RegisterType<PortalUnitOfWork>().InstancePerLifetimeScope();
            builder.RegisterType<ExecuteRawSqlService>().As<IExecuteRawSqlService>().InstancePerLifetimeScope();
            builder.RegisterType<ExecuteRawSqlServerService>().As<IExecuteRawSqlServerService>().InstancePerLifetimeScope();
            builder.RegisterType<PortletPropertyService>().As<IPortletPropertyService>().InstancePerLifetimeScope();
            builder.RegisterType<PortletConfigurationService>().As<IPortletConfigurationService>().InstancePerLifetimeScope();
            builder.RegisterType<PortletService>().AsSelf().As<IHierarchicalEntityService<PortletDto>>().InstancePerLifetimeScope();
            builder.RegisterType<TranslationService>().As<ITranslationService>().InstancePerLifetimeScope();
            builder.RegisterInstance(new FlowServerApi(ConfigurationManager.AppSettings["flowServerAddress"], ConfigurationManager.AppSettings["ssoCommonSecret"]));
            builder.RegisterType<ExecutionService>().As<IExecutionService, IPaginableExecutionService, IPaginableQueryExecutionService>().SingleInstance();
            builder.RegisterType<MonitoringService>().As<IMonitoringService>().SingleInstance();
            builder.RegisterType<MemoryCacheDataProvider>().As<ICacheDataProvider>().SingleInstance();
            builder.Register(c => new JavaScriptSerializer());
            foreach (var plugin in plugins)
            {
                // Every concrete IPortletPlugin type needs a public parameterless constructor,
                // since Activator.CreateInstance builds it before the container exists.
                foreach (var type in plugin.GetTypes().Where(t => typeof(IPortletPlugin).IsAssignableFrom(t) && !t.IsAbstract))
                {
                    ((IPortletPlugin)Activator.CreateInstance(type)).Register(builder);
                }

                // What a plug-in does not register itself: its packages, migrations and web services.
                builder.RegisterAssemblyTypes(plugin).Where(t => typeof(IPluginPackage).IsAssignableFrom(t)).As<IPluginPackage>();
                // This registers every migration of every plug-in; Install later filters them by
                // declaring assembly.
                builder.RegisterAssemblyTypes(plugin).Where(t => typeof(IMigration).IsAssignableFrom(t)).As<IMigration>();
                // PreserveExistingDefaults keeps a service registration the plug-in made in its
                // own Register as the default.
                builder.RegisterAssemblyTypes(plugin).Where(t => typeof(Service).IsAssignableFrom(t)).AsSelf().PreserveExistingDefaults();
            }

            // Concrete types that nobody registered, such as PortalTabService, are resolved on
            // demand through this source.
            builder.RegisterSource(new AnyConcreteTypeNotAlreadyRegisteredSource());
            // This has to follow all plug-in registrations, because the builder cannot be changed
            // once it is built.
            container = builder.Build();

            // Schema creation and installs run only on the start that finds no database file;
            // deleting the file makes the next start run them again.
            if (isNew)
            {
                // The schema gets its own connection, outside any unit of work, and that
                // connection is closed before the installs begin.
                using (var connection = new SqliteConnection(connectionString))
                using (var command = connection.CreateCommand())
                {
                    connection.Open();
                    command.CommandText = Schema;
                    command.ExecuteNonQuery();
                }

                // Plug-ins install one after another, in the order Directory.GetFiles returned
                // them, each in its own scope.
                foreach (var plugin in plugins)
                {
                    Install(plugin);
                }
            }

            // This assembly is added so that NServiceKit also finds the /api/ services and routes
            // declared in PortalTabs.cs.
            new PortalAppHost(plugins.Concat(new[] { typeof(Global).Assembly }).ToArray()).Init();
        }

        /// <summary>
        /// A scope is disposed only if something in this request read RequestScope; otherwise
        /// nothing is stored.
        /// </summary>
        protected void Application_EndRequest(object sender, EventArgs e)
        {
            (HttpContext.Current.Items[typeof(Global)] as ILifetimeScope)?.Dispose();
        }

        /// <summary>Installs the plug-in's packages and runs its migrations in version order, in one transaction.</summary>
        private static void Install(Assembly plugin)
        {
            // The scope carries the web request tag, so that InstancePerRequest registrations
            // resolve even though no HTTP request is running.
            using (var scope = container.BeginLifetimeScope(MatchingScopeLifetimeTags.RequestLifetimeScopeTag))
            {
                try
                {
                    // The container holds every plug-in's packages, so only those declared in this
                    // assembly are kept.
                    foreach (var package in scope.Resolve<IEnumerable<IPluginPackage>>().Where(p => p.GetType().Assembly == plugin))
                    {
                        // A null result counts as no errors. Errors are only traced and do not
                        // stop the migrations or the commit.
                        foreach (var error in package.Install() ?? new List<IError>())
                        {
                            Trace.TraceError("Installing {0}: {1}", package.Code, error.Message);
                        }
                    }

                    // Migrations run in ascending MigrationVersion order; OrderBy is stable, so
                    // equal versions keep the order in which they were resolved.
                    foreach (var migration in scope.Resolve<IEnumerable<IMigration>>().Where(m => m.GetType().Assembly == plugin).OrderBy(m => m.MigrationVersion))
                    {
                        migration.Execute();
                    }

                    // The commit is reached only after every package and migration has run, so any
                    // exception before it leaves this plug-in's work uncommitted.
                    scope.Resolve<PortalUnitOfWork>().Commit();
                    Trace.TraceInformation("Installed {0}", plugin.GetName().Name);
                }
                catch (Exception ex)
                {
                    // The exception is traced and swallowed, so one failing plug-in lets the
                    // remaining installs and the host start go on.
                    Trace.TraceError("Installing {0} failed: {1}", plugin.GetName().Name, ex);
                }
            }
        }

        private class PortalAppHost : AppHostBase
        {
            /// <summary>
            /// The assemblies passed in are the ones NServiceKit scans for services and request
            /// routes.
            /// </summary>
            public PortalAppHost(Assembly[] plugins) : base("ElbeRix Portal", plugins)
            {
            }

            public override void Configure(Funq.Container funq)
            {
                // Service dependencies are taken from the current request's Autofac scope instead
                // of Funq's own registrations.
                funq.Adapter = new RequestScopeAdapter();
                // A request's portal database work is kept when its service answered without error.
                ResponseFilters.Add((request, response, result) =>
                {
                    // A result that is an HttpError is not committed, so that request's changes in
                    // the unit of work are never committed.
                    if (!(result is HttpError))
                    {
                        RequestScope.Resolve<PortalUnitOfWork>().Commit();
                    }
                });
            }
        }

        private class RequestScopeAdapter : IContainerAdapter
        {
            /// <summary>
            /// ResolveOptional answers null for an unregistered type rather than throwing.
            /// </summary>
            public T TryResolve<T>() => (T)RequestScope.ResolveOptional(typeof(T));
        }
    }
}
