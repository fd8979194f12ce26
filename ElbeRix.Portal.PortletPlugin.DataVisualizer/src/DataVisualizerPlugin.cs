namespace ElbeRix.Portal.PortletPlugin.DataVisualizer
{
    using Autofac;
    using ElbeRix.Portal.PortletPlugin.DataVisualizer.StackServices;

    /// <summary>
    /// Registers the Autofac services that back this plugin's web endpoint.
    /// </summary>
    public class DataVisualizerPlugin : IPortletPlugin
    {
        /// <summary>
        /// This method registers the services of the plugin.
        /// </summary>
        /// <param name="builder">The autofac container builder to register the services</param>
        public void Register(ContainerBuilder builder)
        {
            // A new DataVisualizerService is created for each web request.
            builder.RegisterType<DataVisualizerService>().InstancePerRequest();
        }
    }
}
