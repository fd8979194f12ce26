/*
 * Starts the storage web service. Application_Start initializes the NServiceKit host, whose
 * Configure builds the Autofac container, routes NServiceKit's container and service resolution to
 * it, sets the JSON serialization of a few types and registers the AutoMapper maps. Each request
 * then runs through a ValidationService runner.
 */
using System;
using System.Web;
using System.Web.SessionState;
using System.Web.Routing;
using ElbeRix.Flow.Storage.Services.Misc;
using NServiceKit.Common.Web;
using NServiceKit.Configuration;
using NServiceKit.ServiceHost;
using NServiceKit.Text;
using NServiceKit.WebHost.Endpoints;
using ElbeRix.Flow.Storage.Services;
using ElbeRix.Framework.DotNet.DependencyInjection;
using ElbeRix.Flow.Storage.Services.Base.Entities;
using ElbeRix.Flow.Storage.Services.Entities;
using ElbeRix.Flow.Storage.Services.Models;
using AutoMapper;

namespace ElbeRix.Flow.Storage.Services
{
    public class Global : System.Web.HttpApplication
    {
        public class StorageAppHost : AppHostBase
        {
            public StorageAppHost()
            : base("ElbeRix.Flow.Storage.Services", typeof(StackServices.PostStackService).Assembly) { }

            public override IServiceRunner<TRequest> CreateServiceRunner<TRequest>(ActionContext actionContext)
            {
                return new ValidationService<TRequest>(this, actionContext, new ElbeRix.Framework.DotNet.Log.Log4NetLogger());
            }

            /// <summary>
            /// AutofacBootstraper.Container is read right after Bootstrapper.Create, so the
            /// container must be built by then.
            /// </summary>
            public override void Configure(Funq.Container container)
            {
                Bootstrapper.Create();
                IContainerAdapter adapter = new AutofacIocAdapter(AutofacBootstraper.Container);

                container.Adapter = adapter;
                NServiceKitAutofac.UseAutofac(this, AutofacBootstraper.Container);

                ModifyStackService();
                RegisterMappings();
            }

            private void ModifyStackService()
            {
                // DBNull becomes null and Guids use their default hyphenated form; DateTimes drop
                // fractions of a second and any time zone, so a time 2.5 seconds past noon is
                // written as "...T12:00:02".
                JsConfig<DBNull>.SerializeFn = input => null;
                JsConfig<Guid>.SerializeFn = guid => guid.ToString();
                JsConfig<DateTime>.SerializeFn = dateTime => dateTime.ToString("yyyy-MM-ddTHH:mm:ss");
            }
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            new StorageAppHost().Init();
        }

        /// <summary>
        /// Maps registered here are used by the next Mapper.Map call, since the local Mapper
        /// rebuilds its configuration after each new map.
        /// </summary>
        private static void RegisterMappings()
        {
            Mapper.CreateMap<Entities.Node, TreeNodeResponse>();
            Mapper.CreateMap<Base.Entities.Document, DocumentResponse>();
            Mapper.CreateMap<Entities.Node, RoleResponse>();
            Mapper.CreateMap<Entities.Post, PostResponse>();
            Mapper.CreateMap<Entities.Comment, CommentResponse>();
        }
    }
}
