/*
 * Wraps the admin session's branding calls for the designer. Listing, saving, deleting and
 * activating themes run on the thread pool, and each change is first published as a SharedTheme
 * message so other views can react. On construction the instance registers with the current
 * session handler, which then supplies and clears the AdminSession it reads. ActiveTheme falls
 * back to the default theme while no session is held.
 */
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Designer.MessagePassing;
using ElbeRix.Framework.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Designer.Presenter
{
    public class BrandingPresenter : ISessionDependentObject
    {
        #region Dependencies
        private IAdminSession AdminSession { get; set; }
        private IMessageHandler<SharedTheme> MessageHandler { get; set; }
        #endregion


        #region Properties
        /// <summary>
        /// Returns the currently active theme. If active session was ended, it returns the default theme.
        /// </summary>
        public SharedTheme ActiveTheme => AdminSession?.BrandingSession.CurrentTheme ?? SharedTheme.DefaultTheme;
        #endregion


        #region Constructor
        /// <summary>
        /// Until the session handler calls ProvideSession, AdminSession is null and only
        /// ActiveTheme gives a result.
        /// </summary>
        public BrandingPresenter()
        {
            SessionHandler.Current.RegisterSessionDependentObject(this);
            MessageHandler = NcDependencyResolver.Instance.Resolve<IMessageHandler<SharedTheme>>();
        }
        #endregion


        #region Methods
        public Task<List<SharedTheme>> GetThemes()
        {
            // AdminSession is read inside the task, so it must still be set when the task runs,
            // not just when the method is called.
            return Task.Run(() =>
            {
                return AdminSession.BrandingSession.GetThemes();
            });
        }

        /// <summary>
        /// The message goes out synchronously before the save starts, so subscribers see New or
        /// Change whether the server call later returns true, false or null.
        /// </summary>
        public Task<bool?> SaveTheme(SharedTheme sharedTheme, bool isNew)
        {
            Message<SharedTheme> message = new Message<SharedTheme>(sharedTheme, isNew ? MessageChangeType.New : MessageChangeType.Change);
            MessageHandler.Publish(message);

            return Task.Run(() =>
            {
                return AdminSession.BrandingSession.SaveTheme(sharedTheme);
            });
        }

        public Task<bool?> DeleteTheme(SharedTheme sharedTheme)
        {
            Message<SharedTheme> message = new Message<SharedTheme>(sharedTheme, MessageChangeType.Delete);
            MessageHandler.Publish(message);

            return Task.Run(() =>
            {
                return AdminSession.BrandingSession.DeleteTheme(sharedTheme.Identifier);
            });
        }

        /// <summary>
        /// Marks the caller's own theme instance active before publishing, so listeners receive it
        /// already flagged.
        /// </summary>
        public Task<bool?> ActivateTheme(SharedTheme theme)
        {
            theme.IsActive = true;
            Message<SharedTheme> message = new Message<SharedTheme>(theme, MessageChangeType.Change);
            MessageHandler.Publish(message);

            return Task.Run(() =>
            {
                return AdminSession.BrandingSession.ActivateTheme(theme.Identifier);
            });
        }

        public async Task ReloadActiveTheme()
        {
            await Task.Run(() =>
            {
                return AdminSession.BrandingSession.GetActiveTheme();
            });
        }
        #endregion


        #region ISessionDependentObject
        public void ProvideSession(IAdminSession adminSession)
        {
            AdminSession = adminSession;
        }

        /// <summary>
        /// Both soft and hard endings clear the session, after which ActiveTheme reverts to the
        /// default theme.
        /// </summary>
        public void SessionEnded(bool hard)
        {
            AdminSession = null;
        }

        public bool TryUnloadSessionDependencies()
        {
            return true;
        }

        #endregion
    }
}
