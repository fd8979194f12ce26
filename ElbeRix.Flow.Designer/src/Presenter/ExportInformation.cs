/*
 * Plain data holders with no logic. They describe an exported server object with its data,
 * metadata, properties and dependencies, a folder and its child identifiers, a folder belonging to
 * an application package, and a menu configuration.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.MenuConfiguration;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Designer.Presenter
{
	public class ExportInformation
	{
		public string Name { get; set; }

		public List<ApplicationMetaDataEntry> ApplicationMetaData { get; set; }

		public List<SharedPublicPropertyDescription> PublicProperties { get; set; }

		public Guid VersionIdentifier { get; set; }

		public List<Guid> VersionDependencies { get; set; }

		public string WorkflowData { get; set; }

		public ServerObjectType Type { get; set; }

		public SharedPredefinedWorkflowInput PredefinedWorkflowInput { get; set; }

		public SharedWorkflowOutputType WorkflowOutputType { get; set; }

		public List<Guid> DirectDependenciesOrNull { get; set; }

		/// <summary>
		/// Stored as a list of key/value pairs, so order is kept and a key may appear more than
		/// once.
		/// </summary>
		public class ApplicationMetaDataEntry
		{
			public string Key { get; set; }
			public string Value { get; set; }
		}
	}

	public class ExportFolderInformation
	{
		public string DisplayName { get; set; }

		/// <summary>
		/// Children are referenced by identifier rather than held as nested objects.
		/// </summary>
		public List<Guid> ChildObjects { get; set; }

		public Guid Identifier { get; set; }

		public Guid ParentIdentifier { get; set; }

		public string SubscriptionLinkOrNull { get; set; }
	}

	/// <summary>
	/// Adds the package and folder identifiers, a lock flag and HashedKey to the inherited folder
	/// fields.
	/// </summary>
	public class ExportApplicationPackageFolderInformation : ExportFolderInformation
	{
		public Guid ApplicationPackageIdentifier { get; set; }
		public Guid FolderIdentifier { get; set; }
		public bool Locked { get; set; }
		public string HashedKey { get; set; }
	}

	public class ExportMenuInformation
	{
		public SharedFlowMenuConfiguration Menu { get; set; }
	}
}
