/*
 * Wraps a library Folder. Each property is read from the folder on demand, and WelcomePage can be
 * changed through the wrapper.
 */
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
	using Microsoft.SharePoint.Client;

	public class SPFolder : IProvidesImplementation<Folder>
	{
		private readonly Folder folder;

		public SPFolder(Folder folder)
		{
			this.folder = folder;
		}

		public int ItemCount
		{
			get
			{
				return folder.ItemCount;
			}
		}

		public string Name
		{
			get
			{
				return folder.Name;
			}
		}

		public string ServerRelativeUrl
		{
			get
			{
				return folder.ServerRelativeUrl;
			}
		}

		public string WelcomePage
		{
			get
			{
				return folder.WelcomePage;
			}
			set
			{
				// Sets the value on the client-side folder only; nothing in this class sends the
				// change to the server.
				folder.WelcomePage = value;
			}
		}

		public object Tag
		{
			get
			{
				return folder.Tag;
			}
		}

		public string ObjectVersion
		{
			get
			{
				return folder.ObjectVersion;
			}
		}

		public bool? ServerObjectIsNull
		{
			get
			{
				return folder.ServerObjectIsNull;
			}
		}

		public Folder GetImplementation()
		{
			return folder;
		}
	}
}
