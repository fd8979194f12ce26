/*
 * Presents a library File through connector types. Scalar properties are read straight from the
 * wrapped object, enum properties go through SPExtensions conversions, and user-valued properties
 * become SPUser wrappers. Each of the four user properties first checks whether the client context
 * has loaded that related object. If it has not, the property returns null, so a caller that did
 * not request the data sees null instead of a library error. GetImplementation returns the wrapped
 * File for direct library calls.
 */
using System;
using Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
	using System;
	using Microsoft.SharePoint.Client;

	public class SPFile : IProvidesImplementation<File>
	{
		private readonly File file;

		/// <summary>
		/// Internal, so SPFile instances are created only within this assembly.
		/// </summary>
		internal SPFile(File file)
		{
			this.file = file;
		}

		public SPUser Author
		{
			get
			{
				if (!file.IsObjectPropertyInstantiated("Author"))
					return null;
				// Builds a new SPUser on each read, so two reads give distinct wrapper objects
				// around the same library user.
				return new SPUser(file.Author);
			}
		}

		public SPUser CheckedOutByUser
		{
			get
			{
				if (!file.IsObjectPropertyInstantiated("CheckedOutByUser"))
					return null;
				return new SPUser(file.CheckedOutByUser);
			}
		}

		public string CheckInComment
		{
			get
			{
				return file.CheckInComment;
			}
		}

		public SPCheckOutType CheckOutType
		{
			get
			{
				// Throws from the conversion for any checkout type other than Online, Offline or
				// None.
				return file.CheckOutType.ToSPCheckOutType();
			}
		}

		public string ContentTag
		{
			get
			{
				return file.ContentTag;
			}
		}

		public SPCustomizedPageStatus CustomizedPageStatus
		{
			get
			{
				return file.CustomizedPageStatus.ToSPCustomizedPageStatus();
			}
		}

		public string ETag
		{
			get
			{
				return file.ETag;
			}
		}

		public bool Exists
		{
			get
			{
				return file.Exists;
			}
		}

		public long Length
		{
			get
			{
				return file.Length;
			}
		}

		public SPFileLevel Level
		{
			get
			{
				return file.Level.ToSPFileLevel();
			}
		}

		public SPUser LockedByUser
		{
			get
			{
				if (!file.IsObjectPropertyInstantiated("LockedByUser"))
					return null;
				return new SPUser(file.LockedByUser);
			}
		}

		public int MajorVersion
		{
			get
			{
				return file.MajorVersion;
			}
		}

		public int MinorVersion
		{
			get
			{
				return file.MinorVersion;
			}
		}

		public SPUser ModifiedBy
		{
			get
			{
				if (!file.IsObjectPropertyInstantiated("ModifiedBy"))
					return null;
				return new SPUser(file.ModifiedBy);
			}
		}

		public string Name
		{
			get
			{
				return file.Name;
			}
		}

		public string ServerRelativeUrl
		{
			get
			{
				return file.ServerRelativeUrl;
			}
		}

		public DateTime TimeCreated
		{
			get
			{
				return file.TimeCreated;
			}
		}

		public DateTime TimeLastModified
		{
			get
			{
				return file.TimeLastModified;
			}
		}

		public string Title
		{
			get
			{
				return file.Title;
			}
		}

		public int UIVersion
		{
			get
			{
				return file.UIVersion;
			}
		}

		public string UIVersionLabel
		{
			get
			{
				return file.UIVersionLabel;
			}
		}

		public File GetImplementation()
		{
			return file;
		}
	}
}
