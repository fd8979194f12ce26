/*
 * Wraps a SharePoint client list item in two ways. Some properties forward to the client item on
 * every read. Title, Body, dates, priority, status, percent complete, server-relative URL and GUID
 * are instead read once in the constructor. Those snapshot values are taken from FieldValues and
 * turned into strings, dates or a Guid. They do not follow later changes to the client item. File,
 * Folder and ParentList build new wrappers on each read.
 */
using System;
using System.Collections.Generic;
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPListItem : IProvidesImplementation<MSSPClient.ListItem>
    {
        public string DisplayName { get { return this.listItem.DisplayName; } }
        /// <summary>
        /// Set only by the constructor; the properties that forward to listItem read it live
        /// instead.
        /// </summary>
        public string Title { get; private set; }
        public string Body { get; private set; }
        public string PercentComplete { get; private set; }
        /// <summary>
        /// Nullable, so it stays null when Created was not loaded. StartDate and DueDate are not
        /// nullable and stay at DateTime.MinValue when missing.
        /// </summary>
        public Nullable<DateTime> Created { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime DueDate { get; private set; }
        public string Priority { get; private set; }
        public string Status { get; private set; }
        public string ServerRelativeUrl { get; private set; }
        public Guid GUID  { get; private set; }
        public bool HasUniqueRoleAssignments { get { return this.listItem.HasUniqueRoleAssignments; } }
        public object Tag { get { return this.listItem.Tag; } }
        public string ObjectVersion { get { return this.listItem.ObjectVersion; } }
        public bool? ServerObjectIsNull { get { return this.listItem.ServerObjectIsNull; } }
        public Dictionary<string, object> FieldValues { get { return this.listItem.FieldValues; } }
        /// <summary>
        /// Each read builds a new SPFieldStringValues around the client's collection, as do the two
        /// properties below.
        /// </summary>
        public SPFieldStringValues FieldValuesAsHtml { get { return new SPFieldStringValues(this.listItem.FieldValuesAsHtml); } }
        public SPFieldStringValues FieldValuesAsText { get { return new SPFieldStringValues(this.listItem.FieldValuesAsText); } }
        public SPFieldStringValues FieldValuesForEdit { get { return new SPFieldStringValues(this.listItem.FieldValuesForEdit); } }
        /// <summary>
        /// A new wrapper on each read, so two reads never return the same SPFile object. The same
        /// holds for Folder and ParentList.
        /// </summary>
        public SPFile File { get { return new SPFile(this.listItem.File); } }
        /// <summary>
        /// The only property with a public setter. The constructor copies the client value, and
        /// later assignments change only this copy, not the client item.
        /// </summary>
        public MSSPClient.FileSystemObjectType FileSystemObjectType { get; set; }
        public SPFolder Folder { get { return new SPFolder(this.listItem.Folder); } }
        public int Id  { get { return this.listItem.Id; } }
        public SPList ParentList { get { return new SPList(this.listItem.ParentList); } }

        private MSSPClient.ListItem listItem;

        /// <summary>
        /// Title falls back to an empty string. The other text fields stay null when their key is
        /// missing or its value is null.
        /// </summary>
        public SPListItem(MSSPClient.ListItem item)
        {
            this.listItem = item;
            // Falls back to an empty string when Title was not loaded. A loaded but null Title
            // also becomes an empty string.
            this.Title = !item.IsPropertyAvailable("Title") || item.FieldValues["Title"] == null ? "" : item.FieldValues["Title"].ToString();

            // Copied before the file check below, which tests the client item's value directly
            // rather than this copy.
            this.FileSystemObjectType = item.FileSystemObjectType;
            if (item.IsPropertyAvailable("Created"))
            {
                // DateTime.Parse reads the value's ToString text using the current culture. If the
                // value is a DateTime, its default text has no fractional seconds, so they are
                // lost in this round trip.
                this.Created = DateTime.Parse(item.FieldValues["Created"].ToString());
            }
            // Body, Priority, Status and PercentComplete are set only when the key exists and its
            // value is not null; otherwise they stay null.
            if (item.FieldValues.ContainsKey("Body") && item.FieldValues["Body"] != null)
            { this.Body = item.FieldValues["Body"].ToString(); }

            // Like DueDate below, the value goes through ToString and DateTime.Parse. When the key
            // is missing or null, the property keeps DateTime.MinValue.
            if (item.FieldValues.ContainsKey("StartDate") && item.FieldValues["StartDate"] != null)
            { this.StartDate = DateTime.Parse(item.FieldValues["StartDate"].ToString()); }

            if (item.FieldValues.ContainsKey("DueDate") && item.FieldValues["DueDate"] != null)
            { this.DueDate = DateTime.Parse(item.FieldValues["DueDate"].ToString()); }

            if (item.FieldValues.ContainsKey("Priority") && item.FieldValues["Priority"] != null)
            { this.Priority = item.FieldValues["Priority"].ToString(); }

            if (item.FieldValues.ContainsKey("Status") && item.FieldValues["Status"] != null)
            { this.Status = item.FieldValues["Status"].ToString(); }

            if (item.FieldValues.ContainsKey("PercentComplete") && item.FieldValues["PercentComplete"] != null)
            { this.PercentComplete = item.FieldValues["PercentComplete"].ToString(); }

            // Only files get a URL. For a file, a null URL becomes an empty string, while for a
            // folder or any other type ServerRelativeUrl stays null.
            if (item.FileSystemObjectType == MSSPClient.FileSystemObjectType.File)
            {
                this.ServerRelativeUrl = item.File.ServerRelativeUrl == null ? "" : item.File.ServerRelativeUrl;                
            }
            // Parsed from the value's text. When the key is missing or null, GUID keeps its
            // default value.
            if (item.FieldValues.ContainsKey("GUID") && item.FieldValues["GUID"] != null)
            {
                this.GUID = Guid.Parse(item.FieldValues["GUID"].ToString());
            }
        }

        /// <summary>
        /// Returns the wrapped client item itself rather than a copy.
        /// </summary>
        public MSSPClient.ListItem GetImplementation()
        {
            return this.listItem;
        }
    }
}
