/*
 * Wraps a SharePoint client list, exposing its title, id, content-type flags, base template,
 * creation time and item count read-only. GetImplementation returns the wrapped list.
 * SPListItem.ParentList creates a fresh SPList every time it is read.
 */
using System;
using System.Collections.Generic;
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPList : IProvidesImplementation<MSSPClient.List>
    {
        private readonly MSSPClient.List _list;

        /// <summary>
        /// Internal, so lists are wrapped only by code in this assembly, such as
        /// SPListItem.ParentList.
        /// </summary>
        internal SPList(MSSPClient.List lst)
        {
            _list = lst;
        }

        public string Title
        {
            get { return _list.Title; }
        }

        public Guid Id
        {
            get { return _list.Id; }
        }

        public bool AllowContentTypes
        {
            get { return _list.AllowContentTypes; }
        }

        /// <summary>
        /// The raw integer from the client. It is not mapped to any enum here.
        /// </summary>
        public int BaseTemplate
        {
            get { return _list.BaseTemplate; }
        }

        public bool ContentTypesEnabled
        {
            get { return _list.ContentTypesEnabled; }
        }

        public DateTime Created
        {
            get { return _list.Created; }
        }

        public int ItemCount
        {
            get { return _list.ItemCount; }
        }

        public MSSPClient.List GetImplementation()
        {
            return _list;
        }
    }
}
