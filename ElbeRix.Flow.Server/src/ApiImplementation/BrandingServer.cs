/*
 * Serves theme and logo administration requests over an environment configuration source, wrapping
 * each result in a FlowServerResponse. Theme deletes, saves and activations all run under one
 * static lock. SaveTheme can call ActivateTheme while already holding that lock because C# locks
 * are reentrant on the same thread. Activation rewrites the active flag of every stored theme.
 * Delete refuses the default or active theme, and save refuses any change to a stored theme's
 * default flag. Logo calls pass to the source, except that logo content is handed to a
 * caller-supplied callback as a stream.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration.Branding;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Communication.Interfaces;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using ElbeRix.Flow.Server.SharedServices;
using ElbeRix.Flow.Server.SharedServices.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Server.ApiImplementation
{
    public class BrandingServer : IBrandingServer<ServerSitting>, IFlowServerGateway
    {
        /// <summary>
        /// Static, so one lock is shared by all BrandingServer instances; every read-then-write
        /// sequence on themes below takes it.
        /// </summary>
        private static readonly object LockThis = new object();
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;
        public virtual BrandingService BrandingService { get; }

        public BrandingServer(IEnvironmentConfigurationSource environmentConfigurationSource)
        {
            _environmentConfigurationSource = environmentConfigurationSource;
            BrandingService = new BrandingService(environmentConfigurationSource);
        }

        public Task<FlowServerResponse<List<SharedTheme>>> GetThemes(ServerSitting sitting)
        {
            return Task.FromResult<FlowServerResponse<List<SharedTheme>>>(_environmentConfigurationSource.GetThemes().ToList());
        }

        public Task<FlowServerResponse<bool?>> DeleteTheme(ServerSitting flowSessionSittingKey, Guid identifier)
        {
            // The lookup, the checks and the delete run under the lock, so no other theme change
            // made through this class can slip in between them.
            lock (LockThis)
            {
                var theme = _environmentConfigurationSource.GetThemeOrNull(identifier);
                // An unknown identifier counts as already deleted and reports true, so repeating a
                // delete gives the same answer.
                if (theme == null)
                {
                    return Task.FromResult<FlowServerResponse<bool?>>(true);
                }
                if (theme.IsDefault)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(BrandingFailure.UnableToDeleteDefaultTheme()));
                }
                if (theme.IsActive)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(BrandingFailure.UnableToDeleteActiveTheme()));
                }
                _environmentConfigurationSource.DeleteTheme(identifier);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            }
        }

        public Task<FlowServerResponse<bool?>> SaveTheme(ServerSitting sitting, SharedTheme sharedTheme)
        {
            if (sharedTheme == null)
            {
                return Task.FromResult(new FlowServerResponse<bool?>(ServerFailure.ServerCrush("Unable to save theme for null object")));
            }
            lock (LockThis)
            {
                var actual = _environmentConfigurationSource.GetThemeOrNull(sharedTheme.Identifier);
                // An existing inactive theme sent as active is activated first, which clears the
                // flag on every other theme; this runs before the default-flag check below.
                if (actual != null && sharedTheme.IsActive && !actual.IsActive)
                {
                    ActivateTheme(sitting, sharedTheme.Identifier);
                }
                // The default flag is fixed once a theme is stored: a stored theme with IsDefault
                // true, sent with IsDefault false, yields UnableToChangeDefaultTheme and the
                // source's SaveTheme is not called.
                if (actual != null && actual.IsDefault != sharedTheme.IsDefault)
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(BrandingFailure.UnableToChangeDefaultTheme()));
                }
                // The active theme keeps its flag until another theme is activated, so one theme
                // always stays active.
                if (actual != null && actual.IsActive && !sharedTheme.IsActive)
                {
                    sharedTheme.IsActive = true;
                }
                _environmentConfigurationSource.SaveTheme(sharedTheme);
                // A new theme saved as active goes through activation so that the others are
                // cleared.
                if (actual == null && sharedTheme.IsActive)
                {
                    ActivateTheme(sitting, sharedTheme.Identifier);
                }
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            }
        }


        public Task<FlowServerResponse<bool?>> ActivateTheme(ServerSitting sitting, Guid identifier)
        {
            lock (LockThis)
            {
                var themes = _environmentConfigurationSource.GetThemes().ToList();
                // An identifier matching no stored theme fails without changing any flag.
                if (themes.All(t => t.Identifier != identifier))
                {
                    return Task.FromResult(new FlowServerResponse<bool?>(BrandingFailure.UnableToActivateTheme()));
                }
                // The matching theme is set active and every other one inactive, then the whole
                // list is written back in a single update call.
                foreach (var themeToUpdate in themes)
                {
                    themeToUpdate.IsActive = themeToUpdate.Identifier == identifier;
                }
                _environmentConfigurationSource.UpdateThemes(themes);
                return Task.FromResult<FlowServerResponse<bool?>>(true);
            }
        }

        public Task<FlowServerResponse<SharedTheme>> GetActiveTheme(ServerSitting sitting)
        {
            // There is no try here, so an exception from BrandingService propagates out of this
            // method instead of becoming a failure response.
            return Task.FromResult<FlowServerResponse<SharedTheme>>(BrandingService.GetActiveThemeOrThrow());
        }

        public async Task<FlowServerResponse<bool?>> SaveLogo(ServerSitting sitting, SharedLogo sharedLogo)
        {
            return await _environmentConfigurationSource.SaveLogo(sharedLogo);
        }

        public Task<FlowServerResponse<SharedLogo>> GetLogo(ServerSitting sitting)
        {
            // Only the first stored logo is used; with none stored, an empty SharedLogo is
            // returned instead of null.
            return Task.FromResult<FlowServerResponse<SharedLogo>>(_environmentConfigurationSource.GetLogos().FirstOrDefault() ?? new SharedLogo());
        }

        public Task<FlowServerResponse<bool?>> GetLogoContent(Action<Stream> streamIoOperation)
        {
            var logoToGet = _environmentConfigurationSource.GetLogos().FirstOrDefault();
            // No stored logo yields false rather than an error, and the callback is never invoked.
            if (logoToGet == null)
            {
                return Task.FromResult<FlowServerResponse<bool?>>(false);
            }
            // The stream is disposed when this block ends, so the callback must finish reading
            // before it returns; a null callback still yields true.
            using (var readingStream = _environmentConfigurationSource.ReadLogoContent(logoToGet.FileServerName))
            {
                if (readingStream == null)
                {
                    throw new Exception("Unable to load logo file: " + logoToGet.FileServerName);
                }
                streamIoOperation?.Invoke(readingStream);
            }
            return Task.FromResult<FlowServerResponse<bool?>>(true);
        }

        public Task<FlowServerResponse<bool?>> DeleteLogo(ServerSitting sitting, Guid identifier)
        {
            return Task.FromResult<FlowServerResponse<bool?>>(_environmentConfigurationSource.DeleteLogo(identifier));
        }
    }
}
