/*
 * Wraps a SharePoint client list template and exposes its settings read-only, each getter
 * forwarding to the wrapped template. BaseType is converted to the connector's SPBaseType on every
 * read. GetImplementation returns the client template for use in client calls.
 */
using System;
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.SPWrappedTypes
{
    public class SPListTemplate : IProvidesImplementation<MSSPClient.ListTemplate>
    {
        private readonly MSSPClient.ListTemplate listTemplate;

        /// <summary>
        /// Public, unlike the SPList and SPGroup constructors, so code outside this assembly can
        /// wrap a client template too.
        /// </summary>
        public SPListTemplate(MSSPClient.ListTemplate listTemplate)
        {
            this.listTemplate = listTemplate;
        }

        public bool AllowsFolderCreation
        {
            get { return this.listTemplate.AllowsFolderCreation; }
        }

        /// <summary>
        /// Converted by ToSPBaseType on every read, not once at construction.
        /// </summary>
        public SPBaseType BaseType
        {
            get { return this.listTemplate.BaseType.ToSPBaseType(); }
        }

        public string Description
        {
            get { return this.listTemplate.Description; }
        }

        public Guid FeatureId
        {
            get { return this.listTemplate.FeatureId; }
        }

        public bool Hidden
        {
            get { return this.listTemplate.Hidden; }
        }

        public string ImageUrl
        {
            get { return this.listTemplate.ImageUrl; }
        }

        public string InternalName
        {
            get { return this.listTemplate.InternalName; }
        }

        public bool IsCustomTemplate
        {
            get { return this.listTemplate.IsCustomTemplate; }
        }

        /// <summary>
        /// The raw integer kind from the client. It is not mapped to an enum here, unlike BaseType.
        /// </summary>
        public int ListTemplateTypeKind
        {
            get { return this.listTemplate.ListTemplateTypeKind; }
        }

        public string Name
        {
            get { return this.listTemplate.Name; }
        }

        public bool OnQuickLaunch
        {
            get { return this.listTemplate.OnQuickLaunch; }
        }

        public bool Unique
        {
            get { return this.listTemplate.Unique; }
        }

        /// <summary>
        /// Returns the same client template that was passed to the constructor.
        /// </summary>
        public MSSPClient.ListTemplate GetImplementation()
        {
            return this.listTemplate;
        }
    }
}
