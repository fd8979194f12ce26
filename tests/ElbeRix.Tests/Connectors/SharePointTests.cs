/*
 * Runs SharePoint connector steps against an in-memory site registered at a free local URL for
 * each test. Each test seeds the site directly through its client-object model, then calls the
 * connector as steps, or calls some operation classes directly. Most steps return a record with
 * Successful, ErrorMessage and Result fields. A missing file, a refused login or an existing file
 * is reported in that record rather than thrown. Two checks reach non-public code or operation
 * classes directly: assigning and listing tasks, and parsing a task's PercentComplete.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Connector.SharePoint;
using ElbeRix.Flow.Connector.SharePoint.Apps;
using ElbeRix.Flow.Engine.Runtime.Data;
using Microsoft.SharePoint.Client;
using Xunit;

namespace ElbeRix.Tests.Connectors
{
    /// <summary>
    /// Every test registers its own site on a new port and disposes it at the end, so no state
    /// passes between tests.
    /// </summary>
    public class SharePointTests
    {
        [Fact]
        public async Task UploadsListsAndDownloadsADocument()
        {
            // This site lives under a path. The later tests use the root URL without a domain.
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}/sites/flow";
            // The site accepts only this user, password and domain, which is why the wrong
            // password later gets a 401.
            using (var site = InMemorySite.Register(url, "spadmin", "pw", "CONTOSO"))
            {
                // The reports folder must exist before a file is uploaded into it.
                site.Web.Lists.GetByTitle("Documents").RootFolder.Folders.Add("reports");
                var connector = ApiStep.Connector<SharePointConnector>(new SharePointConnectorConfiguration { URL = url, Domain = "CONTOSO", User = "spadmin", Password = "pw" });
                // The temporary file serves as the upload source and as the download target, and
                // is deleted in finally.
                var local = Path.GetTempFileName();
                try
                {
                    System.IO.File.WriteAllText(local, "quarterly report");
                    // A filename with a folder part uploads into that folder of the list.
                    await ApiStep.Run(connector, "UploadAndDownload", "UploadFileFromPath", ("localFilename", local), ("listName", "Documents"), ("filename", "reports/q1.txt"));
                    System.IO.File.WriteAllText(local, "memo");
                    await ApiStep.Run(connector, "UploadAndDownload", "UploadFileFromPath", ("localFilename", local), ("listName", "Documents"), ("filename", "memo.txt"));

                    // ListFiles lists only the list's root folder, so the file in reports is not
                    // included. The list "Documents" is addressed under "Shared Documents" in the
                    // server-relative URL.
                    var files = await ((TableTrinket)((RecordTrinket)await ApiStep.Run(connector, "FileManagement", "ListFiles", ("listName", "Documents")))["Result"]).ToRecords();
                    Assert.Equal("/sites/flow/Shared Documents/memo.txt", Assert.Single(files)["ServerRelativeUrl"].ToString());
                    // The file in the reports folder is listed only when that folder is asked for.
                    var inFolder = await ((TableTrinket)((RecordTrinket)await ApiStep.Run(connector, "FolderManagement", "GetFolderFiles", ("listName", "Documents"), ("folder", "reports")))["Result"]).ToRecords();
                    Assert.Equal("q1.txt", Assert.Single(inFolder)["Name"].ToString());

                    // The download overwrites the local file, which now holds "memo", with the
                    // uploaded text.
                    await ApiStep.Run(connector, "UploadAndDownload", "DownloadFileToFile", ("listName", "Documents"), ("remoteFilename", "reports/q1.txt"), ("filename", local));
                    Assert.Equal("quarterly report", System.IO.File.ReadAllText(local));

                    // A missing remote file does not throw. The record reports the failure with
                    // the HTTP 404 in its message.
                    var missing = (RecordTrinket)await ApiStep.Run(connector, "UploadAndDownload", "DownloadFileToFile", ("listName", "Documents"), ("remoteFilename", "nope.txt"), ("filename", local));
                    Assert.Equal("False", missing["Successful"].ToString());
                    Assert.Contains("404", missing["ErrorMessage"].ToString());

                    // A wrong password is reported the same way, with 401 in the message.
                    var refused = (RecordTrinket)await ApiStep.Run(ApiStep.Connector<SharePointConnector>(new SharePointConnectorConfiguration { URL = url, Domain = "CONTOSO", User = "spadmin", Password = "wrong" }),
                        "FileManagement", "ListFiles", ("listName", "Documents"));
                    Assert.Contains("401", refused["ErrorMessage"].ToString());
                }
                finally
                {
                    // Runs even after a failed assertion, so no temporary file is left behind.
                    System.IO.File.Delete(local);
                }
            }
        }

        [Fact]
        public async Task UploadOntoAnExistingFileWithoutOverwriteReportsAFailure()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (var site = InMemorySite.Register(url, "spadmin", "pw"))
            {
                var connector = ApiStep.Connector<SharePointConnector>(new SharePointConnectorConfiguration { URL = url, User = "spadmin", Password = "pw" });
                var local = Path.GetTempFileName();
                try
                {
                    System.IO.File.WriteAllText(local, "first");
                    await ApiStep.Run(connector, "UploadAndDownload", "UploadFileFromPath", ("localFilename", local), ("listName", "Documents"), ("filename", "memo.txt"));
                    System.IO.File.WriteAllText(local, "second");
                    // With overwriteIfExists false, a second upload to the same name fails and the
                    // first content stays.
                    var kept = (RecordTrinket)await ApiStep.Run(connector, "UploadAndDownload", "UploadFileFromPath", ("localFilename", local), ("listName", "Documents"), ("filename", "memo.txt"), ("overwriteIfExists", false));
                    Assert.Equal("False", kept["Successful"].ToString());
                    Assert.Contains("already exists", kept["ErrorMessage"].ToString());
                }
                finally
                {
                    System.IO.File.Delete(local);
                }
            }
        }

        [Fact]
        public async Task DeletingAMissingFileSucceeds()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (var site = InMemorySite.Register(url, "spadmin", "pw"))
            {
                var connector = ApiStep.Connector<SharePointConnector>(new SharePointConnectorConfiguration { URL = url, User = "spadmin", Password = "pw" });
                // Deleting a file that does not exist reports success.
                var deleted = (RecordTrinket)await ApiStep.Run(connector, "FileManagement", "DeleteFile", ("listName", "Documents"), ("filename", "nope.txt"));
                Assert.Equal("True", deleted["Successful"].ToString());
            }
        }

        [Fact]
        public void ATaskAssignedToAUserIsListedForThatUser()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (var site = InMemorySite.Register(url, "spadmin", "pw"))
            {
                // The user is given id 2 so the task can be assigned by that id.
                site.Web.SiteUsers.AddUser(new User { Id = 2, LoginName = "jane", Title = "Jane" });
                // The item is created in the site directly, and its Id is the one the operations
                // are given.
                var task = site.Web.Lists.Create("Tasks", BaseType.GenericList).AddItem(new ListItemCreationInformation());
                task["Title"] = "Review";
                task["PercentComplete"] = 0.5;
                var id = task.Id;
                var credentials = new SharePointCredentials { Url = url, User = "spadmin", Password = "pw" };

                // These operation classes are used directly with credentials, not through a step.
                var assigned = new GenericOperations.Tasks.UpdateTask(credentials).AssignUserToTask("Tasks", id, 2);
                Assert.True(assigned.Successful, assigned.ErrorMessage);
                var listed = new GenericOperations.Tasks.ListTasks(credentials).ListTasksByUser("Tasks", 2);
                Assert.True(listed.Successful, listed.ErrorMessage);
                // The listed task is the one assigned, matched by its ID.
                Assert.Equal(id, Assert.Single(listed.Result).ID);
            }
        }

        [Fact]
        public void ReadingATaskWithAnUnparsablePercentCompleteThrows()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (var site = InMemorySite.Register(url, "spadmin", "pw"))
            {
                var task = site.Web.Lists.Create("Tasks", BaseType.GenericList).AddItem(new ListItemCreationInformation());
                // Text that cannot be parsed as a number in PercentComplete.
                task["PercentComplete"] = "half";
                // Get is static and not public, so it is reached by reflection.
                var get = typeof(SharePointConnector).Assembly.GetType("ElbeRix.Flow.Connector.SharePoint.SharepointListItem")
                    .GetMethod("Get", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
                // Reflection wraps the exception thrown by Get in TargetInvocationException, and
                // the FormatException is its inner exception.
                var thrown = Assert.Throws<System.Reflection.TargetInvocationException>(() => get.Invoke(null, new object[] { task }));
                Assert.IsType<FormatException>(thrown.InnerException);
            }
        }

        [Fact]
        public async Task AddsListItemsAndFindsThemWithCaml()
        {
            var url = $"http://127.0.0.1:{ConnectorRun.FreePort()}";
            using (var site = InMemorySite.Register(url, "spadmin", "pw"))
            {
                site.Web.Lists.Create("Contacts", BaseType.GenericList);
                var connector = ApiStep.Connector<SharePointConnector>(new SharePointConnectorConfiguration { URL = url, User = "spadmin", Password = "pw" });
                // New items get ids 1 and 2 in creation order.
                Assert.Equal("1", ((RecordTrinket)await ApiStep.Run(connector, "CustomList", "NewItem", ("listName", "Contacts"), ("itemTitle", "Ada")))["Result"].ToString());
                Assert.Equal("2", ((RecordTrinket)await ApiStep.Run(connector, "CustomList", "NewItem", ("listName", "Contacts"), ("itemTitle", "Bob")))["Result"].ToString());

                // A CAML view whose query matches items by equal Title.
                var query = "<View><Query><Where><Eq><FieldRef Name='Title'/><Value Type='Text'>Bob</Value></Eq></Where></Query></View>";
                Assert.Single(await ((TableTrinket)((RecordTrinket)await ApiStep.Run(connector, "CustomList", "GetTaskInfoByQuery", ("listName", "Contacts"), ("query", query)))["Result"]).ToRecords());
                // Removing item 2 leaves one item in the list.
                await ApiStep.Run(connector, "CustomList", "DeleteItem", ("listName", "Contacts"), ("itemId", 2));
                Assert.Single(await ((TableTrinket)((RecordTrinket)await ApiStep.Run(connector, "CustomList", "ListAllItems", ("listName", "Contacts")))["Result"]).ToRecords());

                // Adding to a missing list reports the error in the record instead of throwing.
                var missing = (RecordTrinket)await ApiStep.Run(connector, "CustomList", "NewItem", ("listName", "Nope"), ("itemTitle", "Cy"));
                Assert.Contains("does not exist", missing["ErrorMessage"].ToString());
            }
        }
    }
}
