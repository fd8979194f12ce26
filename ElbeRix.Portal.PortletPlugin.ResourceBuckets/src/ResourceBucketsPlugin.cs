/*
 * Registers the plugin's three service types with the Autofac container builder: the helper is
 * shared as a single instance, and the other two use Autofac's default of a new instance per
 * dependency.
 */
using Autofac;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Configuration;
using ElbeRix.Portal.PortletPlugin.ResourceBuckets.Services;
using ElbeRix.Portal.Services.Portlet;
using System.Data.Common;
using static Autofac.RegistrationExtensions;

namespace ElbeRix.Portal.PortletPlugin.ResourceBuckets
{
    public class ResourceBucketsPlugin : IPortletPlugin
    {
        public void Register(ContainerBuilder builder)
        {
            builder.RegisterType<ResourceBucketsService>();
            builder.RegisterType<PortletService>();
            builder.RegisterType<ResourceBucketsHelper>().SingleInstance();
        }
    }
}
