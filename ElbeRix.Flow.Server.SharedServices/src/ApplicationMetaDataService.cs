/*
 * Maintains the string dictionaries of metadata kept on flow server objects and on their versions.
 * It checks a short name and process-id template before an update, and fills default entries when
 * an object is created. It records the latest version line, publication details and design time.
 * Design time flows in two steps: UpdateVersionMetaDataForSave stores the time since check-in on
 * the version, while UpdateMetaDataForNewVersion adds the span it is given to a running total on
 * the server object and saves it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.Extensions;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Flow.Communication.Failures;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Flow.Server.DataSource.Sources;
using ElbeRix.Flow.Server.DC;
using System.Diagnostics.CodeAnalysis;

namespace ElbeRix.Flow.Server.SharedServices
{
    public class ApplicationMetaDataService : IApplicationMetaDataService
    {
        private readonly IUserSource _userSource;
        private readonly IFlowServerObjectSource _flowServerObjectSource;
        private readonly IEnvironmentConfigurationSource _environmentConfigurationSource;

        private readonly EnvironmentInfoService _environmentInfoService;
        private readonly IUserService _userService;

        public ApplicationMetaDataService(
            IUserSource userSource,
            IFlowServerObjectSource flowServerObjectSource,
            IEnvironmentConfigurationSource environmentConfigurationSource,
            EnvironmentInfoService environmentInfoService,
            IUserService userService)
        {
            _userSource = userSource;
            _flowServerObjectSource = flowServerObjectSource;
            _environmentConfigurationSource = environmentConfigurationSource;
            _environmentInfoService = environmentInfoService;
            _userService = userService;
        }

        /// <summary>
        /// Returns null when the metadata is acceptable and a failure otherwise. A short name is
        /// mandatory but an empty template is allowed. A template must parse and its expressions
        /// must check as string output against the public property variable names. Any exception
        /// from parsing or checking is reported as an invalid template.
        /// </summary>
        public static async Task<FlowServerFailure> ValidateMetaDataForUpdate(SharedFlowServerObjectMetaData metadata)
        {
            if (string.IsNullOrEmpty(metadata.GetApplicationShortNameOrNull()))
            {
                return WorkflowAdminFailure.InvalidProcessIdSettings();
            }

            if (string.IsNullOrEmpty(metadata.GetProcessIdTemplateOrNull()))
            {
                return null;
            }

            try
            {
                var templateString = new TemplateString(metadata.GetProcessIdTemplateOrNull());
                // The template's expressions are checked against the names of the object's public
                // properties.
                var vSpace = new WorkflowVariableCollection(metadata.PublicProperties?.Select(p => p.VariableName));

                await templateString.CheckExpressionsForStringOutput(vSpace);
            }
            catch (Exception)
            {
                return WorkflowAdminFailure.InvalidProcessIdTemplate();
            }

            return null;
        }

        /// <summary>
        /// Fills creation defaults in place. ApplicationName and the short name are set only when
        /// missing, but ProcessCustomerId, CreatedByOrg, the creator and the creation date are
        /// always written. The creator is the full name of the session's login.
        /// </summary>
        public void UpdateMetaDataForNewServerObject(SharedFlowServerObjectMetaData metadata, ServerSitting serverSitting)
        {
            if (metadata.ApplicationMetaData == null)
            {
                metadata.ApplicationMetaData = new Dictionary<string, string>();
            }

            // With no configured languages, lang is null and ApplicationName is left unset.
            var lang = _environmentConfigurationSource.GetLanguages().FirstOrDefault();

            if (lang != null && !metadata.ApplicationMetaData.ContainsKey("ApplicationName"))
            {
                metadata.ApplicationMetaData["ApplicationName"] = (new SharedMultilanguageString(lang.Code, metadata.Name)).ToSimpleString();
            }

            if (string.IsNullOrEmpty(metadata.GetApplicationShortNameOrNull()))
            {
                metadata.SetApplicationShortName(metadata.GetDefaultApplicationShortName());
            }

            var customerInfo = _environmentInfoService.GetCustomerExtendedInfo();

            metadata.ApplicationMetaData["ProcessCustomerId"] = customerInfo.CustomerIdentifier;
            metadata.ApplicationMetaData["CreatedByOrg"] = customerInfo.CustomerOrganisationName;
            metadata.SetApplicationCreatedBy(_userService.Get(serverSitting.Session.Login).FullName);
            metadata.SetApplicationCreatedDate();
        }

        /// <summary>
        /// Builds a line of version number, user full name and local date in "d MMM yyyy" format,
        /// such as "3, &lt;name&gt;, &lt;date&gt;". Version -1 shows "*" in place of the number.
        /// </summary>
        public void UpdateMetaDataForNewVersion(ServerSitting sitting, SharedFlowServerObjectVersion version, TimeSpan designTimeSpan)
        {
            string login = _userSource.GetUserOrNull(sitting.Session.Login).FullName;
            string date = DateTime.Now.ToString("d MMM yyyy");
            string dateVersion = string.Format("{0}, {1}, {2}", version.VersionNumber, login, date);
            if (version.VersionNumber == -1)
            {
                dateVersion = "*, " + login + ", " + date;
            }

            var serverObject = _flowServerObjectSource.GetFlowServerObjectOrNull(version.ServerObjectIdentifier);
            // A missing object, metadata or dictionary makes this a silent no-op, and nothing is
            // saved.
            if (serverObject?.Metadata?.ApplicationMetaData == null)
            {
                return;
            }

            serverObject.Metadata.ApplicationMetaData["LatestVersion"] = dateVersion;

            // The stored total is parsed back from TimeSpan.ToString output, so a stored
            // "01:30:00" plus a 00:45:00 span is written back as "02:15:00".
            if (serverObject.Metadata.ApplicationMetaData.TryGetValue("DesignStatTotalDesignTime", out var oldDesignTimeSpan))
            {
                designTimeSpan = designTimeSpan.Add(TimeSpan.Parse(oldDesignTimeSpan));
            }

            serverObject.Metadata.ApplicationMetaData["DesignStatTotalDesignTime"] = designTimeSpan.ToString();
            _flowServerObjectSource.UpdateServerObject(serverObject);
        }

        /// <summary>
        /// Records the publisher's full name and the local date in the same format as
        /// LatestVersion. The object is left unchanged when it, its metadata or its dictionary is
        /// missing.
        /// </summary>
        public void UpdateMetaDataForPublication(ServerSitting sitting, SharedFlowServerObjectVersion version)
        {
            var serverObject = _flowServerObjectSource.GetFlowServerObjectOrNull(version.ServerObjectIdentifier);
            if (serverObject?.Metadata?.ApplicationMetaData == null)
            {
                return;
            }

            serverObject.Metadata.ApplicationMetaData["PublishedBy"] = _userSource.GetUserOrNull(sitting.Session.Login).FullName;
            serverObject.Metadata.ApplicationMetaData["PublishedDate"] = DateTime.Now.ToString("d MMM yyyy");
            _flowServerObjectSource.UpdateServerObject(serverObject);
        }

        /// <summary>
        /// Stores the time elapsed since CheckInTime, measured against local DateTime.Now. A
        /// check-in two hours ago gives "02:00:00".
        /// </summary>
        public void UpdateVersionMetaDataForSave(SharedFlowServerObjectVersion version)
        {
            if (version.VersionMetaData == null)
            {
                version.VersionMetaData = new Dictionary<string, string>();
            }

            var designTimeSpan = DateTime.Now.Subtract(version.CheckInTime);
            version.VersionMetaData["DesignStatTotalDesignTime"] = designTimeSpan.ToString();
        }
    }
}
