/*
 * Typed accessors that read named values from a request's header collection. Most getters go
 * through one private helper per value kind: strings are URL-decoded, Guids go through
 * ParseShortGuid and booleans through bool.Parse, each after CheckKey insists the key exists. A
 * missing key therefore surfaces as an AuthenticationException, so an absent header is reported as
 * an authentication problem. A few getters tolerate absence instead: the time-measurement option,
 * the slim-login and first-call flags, and the nullable process and handover ids.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Authentication;
using System.Web;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.Extensions
{
    public static class NameValueCollectionExtensions
    {
        /// <summary>
        /// Defaults to DontMeasure when the header is absent. Otherwise Enum.Parse needs a
        /// case-sensitive member name or a numeric string, and throws ArgumentException for
        /// anything else.
        /// </summary>
        public static TimeMeasurementNetworkOption GetMeasurementOption(this NameValueCollection header)
        {
            var value = header["TIME_MEASUREMENT_NETWORK_OPTION"];
            if (value is null)
            {
                return TimeMeasurementNetworkOption.DontMeasure;
            }

            return (TimeMeasurementNetworkOption)Enum.Parse(typeof(TimeMeasurementNetworkOption), value);
        }

        public static string GetUserName(this NameValueCollection header)
        {
            return header.GetStringKey("USER_NAME");
        }

        /// <summary>
        /// An empty CLIENT_TYPE value becomes string.Empty, which Enum.Parse rejects with
        /// ArgumentException.
        /// </summary>
        public static SharedClientType GetClientType(this NameValueCollection header)
        {
            return (SharedClientType)Enum.Parse(typeof(SharedClientType), header.GetStringKey("CLIENT_TYPE"));
        }

        /// <summary>
        /// Session and sitting keys are decoded by ParseShortGuid after CheckKey, so a missing
        /// header throws AuthenticationException.
        /// </summary>
        public static Guid GetSessionKey(this NameValueCollection header)
        {
            return header.GetGuidKey("SESSION_KEY");
        }

        public static Guid GetSittingKey(this NameValueCollection header)
        {
            return header.GetGuidKey("SITTING_KEY");
        }

        public static Guid GetWorkflowVersion(this NameValueCollection header)
        {
            return header.GetGuidKey("WORKFLOW_VERSION");
        }

        public static string GetDeviceId(this NameValueCollection header)
        {
            return header.GetStringKey("DEVICE_ID");
        }

        public static string GetDeviceToken(this NameValueCollection header)
        {
            return header.GetStringKey("DEVICE_TOKEN");
        }

        public static string GetSecretToken(this NameValueCollection header)
        {
            return header.GetStringKey("SECRET_TOKEN");
        }

        public static string GetAdminCommitMessage(this NameValueCollection header)
        {
            return header.GetStringKey("ADMIN_COMMIT_MESSAGE");
        }

        /// <summary>
        /// Unlike the string getters, this parses the raw value without URL decoding, and the
        /// target type is SharedClientType.
        /// </summary>
        public static SharedClientType GetOperatingSystem(this NameValueCollection header)
        {
            CheckKey(header, "OPERATING_SYSTEM");
            return (SharedClientType)Enum.Parse(typeof(SharedClientType), header["OPERATING_SYSTEM"]);
        }

        public static string GetDeviceName(this NameValueCollection header)
        {
            return header.GetStringKey("DEVICE_NAME");
        }

        public static string GetUseOpenId(this NameValueCollection header)
        {
            // Returned as text, not parsed to a boolean, so callers compare the decoded string
            // themselves.
            return header.GetStringKey("USE_OPEN_ID");
        }                        

        /// <summary>
        /// A missing SLIM_LOGIN yields false instead of the AuthenticationException GetBoolKey
        /// would throw. The Contains test is exact-case, so a differently cased key also yields
        /// false.
        /// </summary>
        public static bool GetSlimLogin(this NameValueCollection header)
        {
            return header.AllKeys.Contains("SLIM_LOGIN") && header.GetBoolKey("SLIM_LOGIN");
        }

        public static Guid GetServerObjectId(this NameValueCollection header)
        {
            return header.GetGuidKey("ADMIN_SERVER_OBJECT_ID");
        }

        public static Guid GetSubscriberId(this NameValueCollection header)
        {
            return header.GetGuidKey("SUBSCRIBER_ID");
        }

        public static Guid GetServerObjectVersionId(this NameValueCollection header)
        {
            return header.GetGuidKey("ADMIN_SERVER_OBJECT_VERSION_ID");
        }

        public static Guid GetServerObjectVersionSourceId(this NameValueCollection header)
        {
            return header.GetGuidKey("ADMIN_SERVER_OBJECT_VERSION_SOURCE_ID");
        }

        public static bool GetIsWithArchive(this NameValueCollection header)
        {
            return header.GetBoolKey("WITH_ARCHIVE");
        }

        public static bool GetForceCreateVersion(this NameValueCollection header)
        {
            return header.GetBoolKey("ADMIN_FORCE_CREATE_VERSION");
        }

        public static Guid GetProcessId(this NameValueCollection header)
        {
            return header.GetGuidKey("PROCESS_ID");
        }

        /// <summary>
        /// Returns null when the header is absent instead of throwing. A present value is still
        /// handed to ParseShortGuid.
        /// </summary>
        public static Guid? GetProcessIdOrNull(this NameValueCollection header)
        {
            return header.GetGuidKeyOrNull("PROCESS_ID");
        }

        public static Guid GetExecutionId(this NameValueCollection header)
        {
            return header.GetGuidKey("EXECUTION_ID");
        }

        public static bool GetIsFirstCall(this NameValueCollection header)
        {
            // Same absent-means-false rule as GetSlimLogin, including the exact-case key test.
            return header.AllKeys.Contains("IS_FIRST_CALL") && header.GetBoolKey("IS_FIRST_CALL");
        }

        public static Guid? GetHandoverIdOrNull(this NameValueCollection header)
        {
            return header.GetGuidKeyOrNull("HANDOVER_ID");
        }

        public static Guid GetMenuConfigId(this NameValueCollection header)
        {
            return header.GetGuidKey("MENU_CONFIG_ID");
        }

        public static Guid GetGroupKey(this NameValueCollection header)
        {
            return header.GetGuidKey("GROUP");
        }

        public static Guid GetTreasureGuid(this NameValueCollection header)
        {
            return header.GetGuidKey("TREASURE_GUID");
        }

        public static Guid GetSuitcaseId(this NameValueCollection header)
        {
            return header.GetGuidKey("SUITCASE_ID");
        }

        public static Guid GetSuitcaseInstanceId(this NameValueCollection header)
        {
            return header.GetGuidKey("SUITCASE_INSTANCE_ID");
        }

        public static Guid GetWorkflowIdentity(this NameValueCollection header)
        {
            return header.GetGuidKey("WORKFLOW_IDENTITY");
        }

        public static string GetLanguageCode(this NameValueCollection header)
        {
            return header.GetStringKey("LANGUAGE_CODE");
        }

        public static string GetCustomPropertyName(this NameValueCollection header)
        {
            return header.GetStringKey("CUSTOM_PROPERTY_NAME");
        }

        public static Guid GetThemeId(this NameValueCollection header)
        {
            return header.GetGuidKey("THEME_IDENTITY");
        }

        public static Guid GetApplicationPackageId(this NameValueCollection header)
        {
            return header.GetGuidKey("APPLICATION_PACKAGE_IDENTITY");
        }

        public static Guid GetApplicationPackageFolderId(this NameValueCollection header)
        {
            return header.GetGuidKey("KEY_APPLICATION_PACKAGE_FOLDER_IDENTITY");
        }

        public static Guid GetFolderIdentifier(this NameValueCollection header)
        {
            return header.GetGuidKey("CURRENT_FOLDER_IDENTIFIER");
        }

        public static bool GetIncludeDataSourceItems(this NameValueCollection header)
        {
            return header.GetBoolKey("INCLUDE_DATA_SOURCE_ITEMS");
        }

        public static string GetConnectorName(this NameValueCollection header)
        {
            return header.GetStringKey("CONNECTOR_NAME");
        }

        public static string GetRoleName(this NameValueCollection header)
        {
            return header.GetStringKey("ROLE");
        }

        /// <summary>
        /// A missing value and an empty one both map to string.Empty. Anything else is URL-decoded,
        /// so "a%20b" and "a+b" both become "a b".
        /// </summary>
        private static string GetStringKey(this NameValueCollection header, string keyName)
        {
            CheckKey(header, keyName);
            string s = header[keyName];
            return s switch
            {
                null => string.Empty,
                "" => string.Empty,
                _ => HttpUtility.UrlDecode(s),
            };
        }

        private static Guid GetGuidKey(this NameValueCollection header, string keyName)
        {
            CheckKey(header, keyName);
            return header[keyName].ParseShortGuid();
        }

        /// <summary>
        /// Skips CheckKey, so a null collection gives null rather than ArgumentNullException. Its
        /// key test is exact-case, whereas CheckKey ignores case.
        /// </summary>
        private static Guid? GetGuidKeyOrNull(this NameValueCollection header, string keyName)
        {
            if (header is null || !header.AllKeys.Contains(keyName))
            {
                return null;
            }

            return header[keyName].ParseShortGuid();
        }

        /// <summary>
        /// bool.Parse accepts "true" or "false" in any case, with surrounding whitespace. Other
        /// text, including an empty value, throws FormatException.
        /// </summary>
        private static bool GetBoolKey(this NameValueCollection header, string keyName)
        {
            CheckKey(header, keyName);
            return bool.Parse(header[keyName]);
        }

        /// <summary>
        /// Guards every strict getter. A null collection raises ArgumentNullException, and a key
        /// not found under a case-insensitive comparison raises AuthenticationException naming the
        /// key.
        /// </summary>
        private static void CheckKey(NameValueCollection header, string keyName)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }

            // A result of -1, tested next, is the missing-key signal.
            int index = header.AllKeys.FirstIndexWhere(z => z.Equals(keyName, StringComparison.InvariantCultureIgnoreCase));

            if (index == -1)
            {
                throw new AuthenticationException("There is no key: '" + keyName + "' in HttpRequest header");
            }
        }

        /// <summary>
        /// The connector getters follow the same strict pattern as the rest: missing keys throw and
        /// strings are URL-decoded.
        /// </summary>
        public static string GetConnectorType(this NameValueCollection header)
        {
            return header.GetStringKey("CONNECTOR_TYPE");
        }

        public static Guid GetConnectorId(this NameValueCollection header)
        {
            return header.GetGuidKey("CONNECTOR_ID");
        }

        public static Guid GetConnectorServiceId(this NameValueCollection header)
        {
            return header.GetGuidKey("CONNECTOR_SERVICE_ID");
        }

        public static string GetConnectorTaskMigrationFromVersion(this NameValueCollection header)
        {
            return header.GetStringKey("CONNECTOR_TASK_MIGRATE_FROM_VERSION");
        }
    }
}
