/*
 * Exposes SharePoint Custom List and Document Library operations as API methods: creating,
 * updating and deleting list items, managing item attachments, renaming a library or changing its
 * description, and uploading or downloading library files. Methods that call SharePoint themselves
 * open a ClientContext per call, queue loads and changes, and send them with ExecuteQuery. Item
 * updates, deletes and attachment work are passed straight to the base class's *Internal helpers.
 * The byte and path uploads turn their input into a stream and call UploadFileFromStream, so path
 * building happens in one place. Failures are logged, rethrown when ThrowExceptions is set, and
 * otherwise returned as a failed result.
 */
using Microsoft.SharePoint.Client;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.Connector.SharePoint.Model;
using Attachment = ElbeRix.Flow.Connector.SharePoint.Model.Attachment;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace ElbeRix.Flow.Connector.SharePoint.Apps
{
	public partial class GenericOperations
	{
		public partial class CustomList : GenericOperations
		{
			/// <summary>
			/// Makes two round trips. The first loads the list and the web's Language property, so
			/// a bad listName fails before anything is written. The second creates the item and
			/// sets its Title.
			/// </summary>
			[ApiMethod]
			[DisplayName("Create new item")]
			[Description("Creates a new item in a Custom List app. Returns the ID of created item in Results.")]
			[CanFailWith(1000, "Unspecified error.")]
			[CanFailWith(1000001, "User is not authorized to perform operation.")]
			[HasSideEffects(true)]
			public OperationResultPrimitive<int> NewItem(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item name")][Description("Title of new item")] string itemTitle,
				[ParameterDisplayName("Folder url")][Description("Url to folder to create item in. Leave empty for root folder. Example if adding item to folder 'folder1' in Custom List 'clist' in subsite 'subsite1': '/subsite1/Lists/clist/folder1'")] string folderUrl = ""
				)
			{
				try
				{
					// The using block disposes the context on every exit path, including the early
					// returns and any exception caught below.
					using (ClientContext ctx = GetClientContext())
					{
						var itemCreationInfo = new ListItemCreationInformation();
						// A null, empty or whitespace-only folderUrl leaves FolderUrl unset, so
						// the item is created in the list's root folder. For example, "  " behaves
						// like "".
						if (!string.IsNullOrWhiteSpace(folderUrl))
						{
							itemCreationInfo.FolderUrl = folderUrl;
						}
						var list = ctx.Web.Lists.GetByTitle(listName);
						ctx.Load(list);
						ctx.Load(ctx.Web, w => w.Language);
						// The first round trip resolves the list by title. A missing list throws
						// here and goes to the catch blocks, so no item is added.
						ctx.ExecuteQuery();

						var item = list.AddItem(itemCreationInfo);
						// "Title" is the field's internal name. AddItem, this assignment and
						// Update are only queued until the next ExecuteQuery.
						item["Title"] = itemTitle;
						item.Update();
						ctx.ExecuteQuery();

						// item.Id is read after the second ExecuteQuery, so it holds the ID the
						// server assigned to the new item.
						return OperationResultPrimitive<int>.SuccessfulWithResults(item.Id);
					}
				}
				catch (UnauthorizedAccessException ex)
				{
					// This catch must stay above the general Exception catch:
					// UnauthorizedAccessException derives from Exception, and the compiler rejects
					// a specific catch placed after a general one. Only this path reports
					// ErrorCode.Unauthorized.
					LogException(ex);
					if (ThrowExceptions)
					{
						// A bare throw rethrows the original exception with its stack trace once
						// it has been logged.
						throw;
					}
					return OperationResultPrimitive<int>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
				}
				catch (Exception ex)
				{
					// Any other failure, such as a missing list, is logged and returned as a
					// generic failed result unless ThrowExceptions is set.
					LogException(ex);
					if (ThrowExceptions)
					{
						throw;
					}
					return OperationResultPrimitive<int>.FailedWithException(ex);
				}
			}

			/// <summary>
			/// Works like NewItem but also applies a set of field values before the single commit,
			/// and does not load the web's Language. If fieldValues is null, the foreach throws and
			/// the general catch returns a failed result. An empty array creates an item with only
			/// its Title.
			/// </summary>
			[ApiMethod]
			[DisplayName("Create new item, with field values")]
			[Description("Creates a new item in a Custom List app. Returns the ID of created item in Results.")]
			[CanFailWith(1000, "Unspecified error.")]
			[CanFailWith(1000001, "User is not authorized to perform operation.")]
			[HasSideEffects(true)]
			public OperationResultPrimitive<int> NewItemWithValues(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item name")][Description("Title of new item")] string itemTitle,
				[ParameterDisplayName("Field values")][Description("Table consisting of field values. Note that StaticName of fields needs to be provided, not Title")] FieldValue[] fieldValues,
				[ParameterDisplayName("Folder url")][Description("Url to folder to create item in. Leave empty for root folder. Example if adding item to folder 'folder1' in Custom List 'clist' in subsite 'subsite1': '/subsite1/Lists/clist/folder1'")] string folderUrl = ""
				)
			{
				try
				{
					using (ClientContext ctx = GetClientContext())
					{
						var itemCreationInfo = new ListItemCreationInformation();
						if (!string.IsNullOrWhiteSpace(folderUrl))
						{
							itemCreationInfo.FolderUrl = folderUrl;
						}
						var list = ctx.Web.Lists.GetByTitle(listName);
						ctx.Load(list);
						ctx.ExecuteQuery();

						var item = list.AddItem(itemCreationInfo);
						item["Title"] = itemTitle;
						// Each field is set on the same pending item, in array order, after Title.
						// Nothing reaches the server until the ExecuteQuery below, so all values
						// are committed in one round trip with the item.
						foreach (var fieldValue in fieldValues)
						{
							item.ParseAndSetFieldValue(fieldValue.StaticName, fieldValue.Value);
						}
						item.Update();
						ctx.ExecuteQuery();

						return OperationResultPrimitive<int>.SuccessfulWithResults(item.Id);
					}
				}
				catch (UnauthorizedAccessException ex)
				{
					LogException(ex);
					if (ThrowExceptions)
					{
						throw;
					}
					return OperationResultPrimitive<int>.FailedWithExceptionAndErrorCode(ex, ErrorCode.Unauthorized);
				}
				catch (Exception ex)
				{
					LogException(ex);
					if (ThrowExceptions)
					{
						throw;
					}
					return OperationResultPrimitive<int>.FailedWithException(ex);
				}
			}

			/// <summary>
			/// Has no error handling of its own. Failure reporting, including the item-not-found
			/// code, comes entirely from UpdateItemPropertyInternal.
			/// </summary>
			[ApiMethod]
			[CanFailWith(1000004, "Item with given id does not exist.")]
			[CanFailWith(1000, "Unspecified error.")]
			[CanFailWith(1000001, "User is not authorized to perform operation.")]
			[HasSideEffects(true)]
			[Description("Updates a field of a given item.")]
			[DisplayName("Update item field")]
			public OperationResult UpdateItemField(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int itemId,
				[ParameterDisplayName("Field")][Description("Name of field/column (StaticName, not Title)")] string propertyName,
				[ParameterDisplayName("Value")][Description("New value of property")] string propertyValue
				)
			{
				return UpdateItemPropertyInternal(listName, itemId, propertyName, propertyValue);
			}

			[ApiMethod]
			[CanFailWith(1000004, "Item with given id does not exist.")]
			[CanFailWith(1000, "Unspecified error.")]
			[CanFailWith(1000001, "User is not authorized to perform operation.")]
			[HasSideEffects(true)]
			[DisplayName("Delete item")]
			[Description("Deletes item with given ID.")]
			public OperationResult DeleteItem(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int itemId
			)
			{
				// Passes the list name and ID through unchanged, so all checks and error mapping
				// belong to DeleteItemInternal.
				return DeleteItemInternal(listName, itemId);
			}

			/// <summary>
			/// A separate GenericOperations subclass built from credentials. Each method forwards
			/// its arguments unchanged to a matching *Internal helper on the base class. The taskId
			/// parameters are passed in the item-ID position.
			/// </summary>
			[DisplayName("Attachments")]
			public class Attachments : GenericOperations
			{
				public Attachments(SharePointCredentials credentials)
					: base(credentials)
				{
				}

				[ApiMethod]
				[HasSideEffects(false)]
				[DisplayName("List attached files")]
				[Description("Lists all files attached to specified item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				public OperationResult<Attachment[]> GetAttchedFiles(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int taskId
				)
				{
					// Returns whatever GetAttchedFilesInternal produces, including its handling of
					// an unknown item ID.
					return GetAttchedFilesInternal(listName, taskId);
				}

				[ApiMethod]
				[DisplayName("Add attached file (from file system)")]
				[Description("Upload a file as an attachment to task item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				public OperationResult AddAttchedFileFromPath(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int itemId,
				[ParameterDisplayName("Remote filename")][Description("Remote filename")] string filename,
				[ParameterDisplayName("Local filename")][Description("Full path to file to upload. Note that the user the application pool running Flow Server must have access to the file.")] string localFilename
				)
				{
					// Opening and reading the local file happen inside
					// AddAttchedFileFromPathInternal, so the account running the process needs
					// read access to localFilename.
					return AddAttchedFileFromPathInternal(listName, itemId, filename, localFilename);
				}

				[ApiMethod]
				[DisplayName("Add attached file (from bytes)")]
				[Description("Upload a file as an attachment to task item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				public OperationResult AddAttchedFileFromBytes(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int itemId,
				[ParameterDisplayName("Remote filename")][Description("Remote filename")] string filename,
				[ParameterDisplayName("Source bytes")][Description("Table (consisting of bytes) to read from")] byte[] byteArray
				)
				{
					// The byte array goes to the helper as is. Nothing here checks it for null or
					// empty.
					return AddAttchedFileFromBytesInternal(listName, itemId, filename, byteArray);
				}

				[ApiMethod]
				[DisplayName("Add attached file (from stream)")]
				[Description("Upload a file as an attachment to task item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				public OperationResult AddAttchedFileFromStream(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int itemId,
				[ParameterDisplayName("Filename")][Description("Remote filename")] string filename,
				[ParameterDisplayName("Source stream")][Description("Simple variable containg a stream")] Stream stream
				)
				{
					// The caller's stream is handed over without being disposed here, so the
					// caller keeps ownership of it.
					return AddAttchedFileFromStreamInternal(listName, itemId, filename, stream);
				}

				[ApiMethod]
				[DisplayName("Delete attached file")]
				[Description("Delete an attachment on provided task item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000005, "File not found.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				public OperationResult DeleteAttchedFiles(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int taskId,
				[ParameterDisplayName("Filename")][Description("Remote filename")] string filename
				)
				{
					// The helper decides which attachment matches filename and reports the
					// file-not-found code.
					return DeleteAttchedFilesInternal(listName, taskId, filename);
				}

				[ApiMethod]
				[DisplayName("Delete all attached files")]
				[Description("Delete all attachments on provided task item.")]
				[CanFailWith(1000004, "Item with given id does not exist.")]
				[CanFailWith(1000001, "User is not authorized to perform operation.")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				public OperationResult DeleteAllAttchedFiles(
				[ParameterDisplayName("Custom List app name")][Description("Name of Custom List app in SharePoint (not id)")] string listName,
				[ParameterDisplayName("Item ID")][Description("ID of item")] int taskId,
				[ParameterDisplayName("Filename")][Description("Remote filename")] string filename
				)
				{
					// Forwards filename as well as the list and item, leaving its use to
					// DeleteAllAttchedFilesInternal.
					return DeleteAllAttchedFilesInternal(listName, taskId, filename);
				}
			}
		}

		public partial class DocumentLibrary : GenericOperations
		{
			/// <summary>
			/// Passes credentials to the base class, which builds the client contexts used below.
			/// </summary>
			public DocumentLibrary(SharePointCredentials credentials)
				: base(credentials)
			{
			}

			/// <summary>
			/// Makes a single round trip. The title load, the rename and Update are sent together
			/// by one ExecuteQuery, so a missing list only fails when that batch runs. With only a
			/// general catch, authorization failures come back as an unspecified error, not as
			/// ErrorCode.Unauthorized.
			/// </summary>
			[DisplayName("Set name")]
			[Description("Set a new title on a Document Library")]
			[HasSideEffects(true)]
			[CanFailWith(1000, "Unspecified error.")]
			[ApiMethod]
			public OperationResult SetListTitle(
				[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
				[ParameterDisplayName("New title")][Description("The new title")] string newTitle
			)
			{
				try
				{
					using (var ctx = GetClientContext())
					{
						var list = ctx.Web.Lists.GetByTitle(listName);
						ctx.Load(list, l => l.Title);
						list.Title = newTitle;
						list.Update();
						// The change is committed here. Until this call nothing has been sent, so
						// an exception raised earlier leaves the library untouched.
						ctx.ExecuteQuery();

						return OperationResult.Success;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
					if (ThrowExceptions)
					{
						throw;
					}
					return OperationResult.FailedWithException(ex);
				}
			}

			/// <summary>
			/// Follows the same single-batch pattern as SetListTitle. It loads the Title, sets
			/// Description, and commits both with one ExecuteQuery.
			/// </summary>
			[DisplayName("Set description")]
			[Description("Set a new description on a Document Library")]
			[HasSideEffects(true)]
			[CanFailWith(1000, "Unspecified error.")]
			[ApiMethod]
			public OperationResult SetListDescription(
				[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
				[ParameterDisplayName("New description")][Description("New description to set on Document Library")] string newDescription
			)
			{
				try
				{
					using (var ctx = GetClientContext())
					{
						var list = ctx.Web.Lists.GetByTitle(listName);
						ctx.Load(list, l => l.Title);
						list.Description = newDescription;
						list.Update();
						ctx.ExecuteQuery();

						return OperationResult.Success;
					}
				}
				catch (Exception ex)
				{
					LogException(ex);
					if (ThrowExceptions)
					{
						throw;
					}
					return OperationResult.FailedWithException(ex);
				}
			}

			public partial class UploadAndDownload : GenericOperations
			{
				/// <summary>
				/// Passes credentials to the base class so each upload or download can open its own
				/// client context.
				/// </summary>
				public UploadAndDownload(SharePointCredentials credentials)
					: base(credentials)
				{
				}

				/// <summary>
				/// Wraps the array in a MemoryStream and calls UploadFileFromStream, which builds
				/// the path and handles its own errors. The catch here mainly covers a null
				/// byteArray, because the MemoryStream constructor throws ArgumentNullException for
				/// it.
				/// </summary>
				[DisplayName("Upload file from bytes")]
				[Description("Uploads a single file from a Table of bytes to a SharePoint Document Library.")]
				[HasSideEffects(true)]
				[CanFailWith(1000, "Unspecified error.")]
				[ApiMethod]
				public OperationResult UploadFileFromBytes(
					[ParameterDisplayName("Source bytes")][Description("Table (consisting of bytes) to read from")] byte[] byteArray,
					[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
					[ParameterDisplayName("Filename")][Description("Remote filename to use in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")] string filename,
					[ParameterDisplayName("Overwrite if exists")][Description("Specifies whether to overwrite remote file if it already exists or abort")] bool overwriteIfExists = true
				)
				{
					try
					{
						var ms = new MemoryStream(byteArray);
						// The inner call already logs and converts its own failures, so its result
						// is returned as is.
						return UploadFileFromStream(ms, listName, filename, overwriteIfExists);
					}
					catch (Exception ex)
					{
						LogException(ex);
						if (ThrowExceptions)
						{
							throw;
						}
						return OperationResult.FailedWithException(ex);
					}
				}

				[DisplayName("Upload file from stream")]
				[Description("Uploads a single file from a stream to a SharePoint Document Library.")]
				[HasSideEffects(true)]
				[CanFailWith(1000, "Unspecified error.")]
				[ApiMethod]
				public OperationResult UploadFileFromStream(
					[ParameterDisplayName("Source stream")][Description("Simple variable containg a stream")] Stream stream,
					[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
					[ParameterDisplayName("Filename")][Description("Remote filename to use in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")] string filename,
					[ParameterDisplayName("Overwrite if exists")][Description("Specifies whether to overwrite remote file if it already exists or abort")] bool overwriteIfExists = true
				)
				{
					try
					{
						using (var ctx = GetClientContext())
						{
							// Backslashes become forward slashes, so a Windows-style path like
							// "sub1\\a.txt" is treated as "sub1/a.txt" under the library.
							filename = filename.Replace('\\', '/');
							var list = ctx.Web.Lists.GetByTitle(listName);
							// The RootFolder must be loaded, and ExecuteQuery run, before its
							// ServerRelativeUrl can be read to build the target URL.
							ctx.Load(list, l => l.RootFolder);
							ctx.ExecuteQuery();
							// Leading slashes are trimmed so the join never produces "//". For
							// example, root "/subsite1/Docs" with filename "/sub/a.txt" gives
							// "/subsite1/Docs/sub/a.txt".
							var fileUrl = list.RootFolder.ServerRelativeUrl + "/" + filename.TrimStart('/');
							// SaveBinaryDirect sends the stream straight to that URL, outside the
							// ExecuteQuery batching. When overwriteIfExists is false, an existing
							// file at that path is not replaced and the call fails into the catch
							// below.
							Microsoft.SharePoint.Client.File.SaveBinaryDirect(ctx, fileUrl, stream, overwriteIfExists);
							return OperationResult.Success;
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						if (ThrowExceptions)
						{
							throw;
						}
						return OperationResult.FailedWithException(ex);
					}
				}

				[DisplayName("Upload file from local file system")]
				[HasSideEffects(true)]
				[Description("Uploads a single file from file system to a SharePoint Document Library.")]
				[CanFailWith(1000, "Unspecified error.")]
				[ApiMethod]
				public OperationResult UploadFileFromPath(
					[ParameterDisplayName("Local filename")][Description("Full path to file to upload. Note that the user the application pool running Flow Server must have access to the file.")] string localFilename,
					[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
					[ParameterDisplayName("Remote filename")][Description("Remote filename to use in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")] string filename,
					[ParameterDisplayName("Overwrite if exists")][Description("Specifies whether to overwrite remote file if it already exists or abort")] bool overwriteIfExists = true
				)
				{
					// Opens the local file read-only and lets UploadFileFromStream do the upload.
					// A missing or unreadable file makes OpenRead throw, which the catch below
					// turns into a failed result.
					try
					{
						OperationResult result;
						// The using closes the file handle once the upload returns or throws. The
						// result is kept in a local so it can be returned after the handle is
						// released.
						using (var stream = System.IO.File.OpenRead(localFilename))
						{
							result = UploadFileFromStream(stream, listName, filename, overwriteIfExists);
						}
						return result;
					}
					catch (Exception ex)
					{
						LogException(ex);
						if (ThrowExceptions)
						{
							throw;
						}
						return OperationResult.FailedWithException(ex);
					}
				}

				/// <summary>
				/// Builds the server-relative URL the same way as UploadFileFromStream, with
				/// backslashes converted and leading slashes trimmed, and returns the file's
				/// content stream to the caller.
				/// </summary>
				[DisplayName("Download file to stream")]
				[Description("Downloads a single file to a simple variable (stream).")]
				[CanFailWith(1000, "Unspecified error.")]
				[HasSideEffects(true)]
				[ApiMethod]
				public OperationResult<Stream> DownloadFileToStream(
					[ParameterDisplayName("Document Library Name")][Description("Name of Document Library in SharePoint (not id)")] string listName,
					[ParameterDisplayName("Filename")][Description("Remote filename in Document Library, including any extensions or folders if applicable. E.g. \"file.txt\" or \"subfolder1/subfolder2/file.txt\"")] string filename
				)
				{
					try
					{
						using (var ctx = GetClientContext())
						{
							filename = filename.Replace('\\', '/');
							var list = ctx.Web.Lists.GetByTitle(listName);
							ctx.Load(list, l => l.RootFolder);
							// This round trip is needed to read the root folder URL before
							// OpenBinaryDirect can address the file.
							ctx.ExecuteQuery();
							// OpenBinaryDirect fetches the file directly by URL. Only its Stream
							// is kept and returned, and the caller is left to read and dispose it.
							var stream = Microsoft.SharePoint.Client.File.OpenBinaryDirect(ctx, list.RootFolder.ServerRelativeUrl + "/" + filename.TrimStart('/')).Stream;
							return OperationResult<Stream>.SuccessfulWithResults(stream);
						}
					}
					catch (Exception ex)
					{
						LogException(ex);
						if (ThrowExceptions)
						{
							throw;
						}
						// On failure the result carries an empty MemoryStream instead of null, so
						// callers that read the result stream get no content rather than a null
						// reference.
						return OperationResult<Stream>.FailedWithException(ex, new MemoryStream());
					}
				}
			}
		}
	}
}
