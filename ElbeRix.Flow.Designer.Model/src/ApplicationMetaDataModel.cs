/*
 * Tracks one server object and one of its versions by identifier through an admin session, loads
 * them into a DesignerMetaDataModel, saves edits back, and reads customer-level settings from a
 * separate provider. SetObjectIdentifier must be called before LoadContent and the GetCurrent
 * methods, because all of them look things up by the two stored Guids. LoadContent clears the
 * designer model when either lookup returns null, and ClearContent resets only the object
 * identifier. Language codes come from a delegate that is invoked on each request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using ElbeRix.Flow.Client;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.Administration;
using ElbeRix.Flow.Communication.DC.Environment;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer.Model
{
	public class ApplicationMetaDataModel
	{
		private readonly IWorkflowAdminSession _workflowAdminSession;
		private readonly ICustomerExtendedInfoProvider _customerExtendedInfoProvider;
		/// <summary>
		/// Invoked on every call to GetLanguageCodes and LoadContent, so each gets the list the
		/// delegate returns at that moment.
		/// </summary>
		private readonly Func<IReadOnlyList<string>> _getLanguageCodes;
		/// <summary>
		/// Set together with _versionIdentifier by SetObjectIdentifier; ClearContent sets it to
		/// Guid.Empty but leaves the version identifier unchanged.
		/// </summary>
		private Guid _objectIdentifier;
		private Guid _versionIdentifier;
		public DesignerMetaDataModel DesignerModel { get; }

		public ApplicationMetaDataModel(
			IWorkflowAdminSession workflowAdminSession,
			ICustomerExtendedInfoProvider customerExtendedInfoProvider,
			Func<IReadOnlyList<string>> getLanguageCodes)
		{
			_workflowAdminSession = workflowAdminSession;
			_customerExtendedInfoProvider = customerExtendedInfoProvider;
			_getLanguageCodes = getLanguageCodes;

			DesignerModel = new DesignerMetaDataModel();
		}

		public IEnumerable<string> GetLanguageCodes()
		{
			return _getLanguageCodes();
		}

		/// <summary>
		/// Yields exactly three pairs in a fixed order with constant keys; the values are passed
		/// through as given, including null.
		/// </summary>
		public static IEnumerable<KeyValuePair<string, string>> GetExportMetaDataInformation(
			string environmentOrigin,
			string flowVersion,
			string workflowVersion)
		{
			yield return new KeyValuePair<string, string>("EnvironmentOrigin", environmentOrigin);
			yield return new KeyValuePair<string, string>("OriginFlowVersion", flowVersion);
			yield return new KeyValuePair<string, string>("OriginWorkflowVersion", workflowVersion);
		}

		public void SetObjectIdentifier(Guid identifier, Guid verIdentifier)
		{
			_objectIdentifier = identifier;
			_versionIdentifier = verIdentifier;
		}

		/// <summary>
		/// Delegates to the session with its flag fixed to false and returns the session's task
		/// unawaited.
		/// </summary>
		public Task ReloadServerObjects()
		{
			return _workflowAdminSession.ReloadServerObjects(false);
		}

		public void LoadContent()
		{
			var serverObject = _workflowAdminSession.GetServerObjectOrNull(_objectIdentifier);
			if (serverObject == null)
			{
				ClearContent();
				return;
			}

			// The version is looked up among the session's loaded versions, while
			// GetCurrentVersionObject searches the server object's Versions list instead.
			var serverVersion = _workflowAdminSession.GetLoadedServerVersionOrNull(_versionIdentifier);
			if (serverVersion == null)
			{
				ClearContent();
				return;
			}

			DesignerModel.LoadServerObject(serverObject, serverVersion, _getLanguageCodes());
		}

		/// <summary>
		/// The object is saved first, and the version metadata is saved only if that returned true,
		/// so a failed first save skips the second and returns false.
		/// </summary>
		public async Task<bool> SaveMetaDataAsync(SharedFlowServerObject serverObject,
			SharedFlowServerObjectVersion version)
		{
			var result = await _workflowAdminSession.SaveServerObject(serverObject);
			if (result)
				result = await _workflowAdminSession.SaveVersionMetaData(version);
			
			return result;
		}

		public void ClearContent()
		{
			_objectIdentifier = Guid.Empty;
			DesignerModel.Clear();
		}

		public async Task<bool> GetAllowExtendedWriteAccess()
		{
			var customerExtendedInfo = await _customerExtendedInfoProvider.GetCustomerExtendedInfo();
			// A null info object yields false.
			return customerExtendedInfo?.AllowExtendedWriteAccess ?? false;
		}

		public async Task<IEnumerable<KeyValuePair<string, string>>> GetEnvironmentProcessTags()
		{
			var customerExtendedInfo = await _customerExtendedInfoProvider.GetCustomerExtendedInfo();

			// A null info object or null tags both yield an empty sequence rather than null.
			return customerExtendedInfo?.ProcessTags ?? Enumerable.Empty<KeyValuePair<string, string>>();
		}

		public string GetWorkflowType()
		{
			var serverObject = GetCurrentServerObject();
			// Returns an empty string when no current object is found.
			return serverObject?.MetaData.Type.ToString() ?? string.Empty;
		}

		public SharedFlowServerObject GetCurrentServerObject()
		{
			return _workflowAdminSession.GetServerObjectOrNull(_objectIdentifier);
		}

		public SharedFlowServerObjectVersion GetCurrentVersionObject()
		{
			var serverObject = GetCurrentServerObject();
			// Null when the object is missing or none of its versions has the stored version
			// identifier.
			return serverObject?.Versions.FirstOrDefault(v => v.VersionIdentifier == _versionIdentifier);
		}
	}
}
