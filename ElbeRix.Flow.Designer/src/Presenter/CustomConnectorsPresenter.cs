/*
 * Keeps custom connector descriptions in a list owned by the presenter and seeded with two
 * entries. It exposes get, add and delete operations, and each one runs on the thread pool through
 * Task.Run. Opening an object version is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Admin;
using ElbeRix.Flow.Communication.DC.CustomConnectors;
using ElbeRix.Flow.Designer.Model;
using ElbeRix.Framework;

namespace ElbeRix.Flow.Designer.Presenter
{
	public class CustomConnectorsPresenter : CoreOperationBasePresenter
	{
		/// <summary>
		/// The list is per instance. Every presenter starts from the same two seeded entries, and
		/// changes made through one instance are not seen by another.
		/// </summary>
		private List<SharedCustomConnector> CustomConnectors { get; }
			= new List<SharedCustomConnector>
			{
				new SharedCustomConnector
				{
					Species = "custom 1",
					DisplayName = "custom 1 connector",
					AssemblyName = "custom 1"
				},
				new SharedCustomConnector
				{
					Species = "custom 2",
					DisplayName = "custom 2 connector",
					AssemblyName = "custom 2"
				}
			};

		public CustomConnectorsPresenter(IAdminSession session) : base(session)
		{
		}

		public Task<List<SharedCustomConnector>> GetAllCustomConnectors()
		{
			// Returns the list itself rather than a copy, so callers see later additions and
			// deletions.
			return Task.Run(() => CustomConnectors);
		}

		public Task AddOrUpdateCustomConnector(
			CustomConnectorDetailsModel customConnectorDetails)
		{
			return Task.Run(() =>
			{
				// Only models flagged IsNew are added. For any other model the task completes
				// without changing the list.
				if (!customConnectorDetails.IsNew)
					return;
				CustomConnectors.Add(
					new SharedCustomConnector
					{
						Species = customConnectorDetails.Species,
						DisplayName = customConnectorDetails.DisplayName,
						AssemblyName = customConnectorDetails.AssemblyName
					});
			});
		}

		public Task DeleteCustomConnector(SharedCustomConnector sharedCustomConnector)
		{
			return Task.Run(() =>
			{
				// Matches on Species only and removes the first match. An unknown Species leaves
				// the list unchanged.
				var custom = CustomConnectors.FirstOrDefault(c => c.Species == sharedCustomConnector.Species);
				if (custom != null)
					CustomConnectors.Remove(custom);
			});
		}

		protected override void PerformOpenObjectVersion(Guid objectIdentifier, Guid versionIdentifier, string name, int versionNumber,
			Task<string> dataLoadTask)
		{
			// Always throws, so any call to open an object version through this presenter fails.
			throw new ProgrammerSanityException("Alex said this would't be calld.");
		}
	}
}
