using Autofac;
using ElbeRix.Flow.Designer.ApplicationSettings;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Framework.DotNet.DependencyInjection;
using ElbeRix.Framework.DotNet.UserSettings;

namespace ElbeRix.Flow.Designer.Ioc
{
    /// <summary>
    /// The Studio's container: one message handler per payload type, shared by every publisher and
    /// listener, and the user settings of this Studio process.
    /// </summary>
    public class Bootstrapper : AutofacBootstraper
    {
        private Bootstrapper()
        {
        }

        /// <summary>
        /// Calling this again is a no-op, so the handlers stay the same for the whole process.
        /// </summary>
        public static void Create()
        {
            if (Instance != null)
                return;

            Instance = new Bootstrapper();
            Run();
        }

        protected override void Register()
        {
            Builder.RegisterGeneric(typeof(MessageHandler<>)).As(typeof(IMessageHandler<>)).SingleInstance();
            Builder.RegisterInstance(new StudioUserSettingsHolder()).As<IUserSettings<StudioUserSettings>>();
        }

        /// <summary>
        /// Holds the user settings for the lifetime of the process.
        /// </summary>
        private class StudioUserSettingsHolder : IUserSettings<StudioUserSettings>
        {
            public StudioUserSettings Settings { get; } = new StudioUserSettings();
        }
    }
}
