using System;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    /// <summary>
    /// Attribute for specifying Sharepoint Field Name.
    /// </summary>
    public class SharePointFieldAttribute : Attribute
    {
        /// <summary>
        /// Gets the name of the Sharepoint field associated with this field.
        /// </summary>
        public string SharePointFieldName { get; }

        /// <summary>
        /// Gets the Sharepoint field type.
        /// </summary>
        public Type SharePointType { get; } = typeof(string);

        /// <summary>
        /// Creates a new instance of the <see cref="SharePointFieldAttribute"/> for the specified Sharepoint field name.
        /// </summary>
        /// <param name="spName">The name of the Sharepoint field to associate with this field.</param>
        public SharePointFieldAttribute(string spName)
        {
            // SharePointType keeps its default of typeof(string).
            this.SharePointFieldName = spName;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SharePointFieldAttribute"/> for the specified Sharepoint type.
        /// </summary>
        /// <param name="sharePointType">The specific Sharepoint type to associate with this field.</param>
        public SharePointFieldAttribute(Type sharePointType)
        {
            // SharePointFieldName stays null with this overload.
            this.SharePointType = sharePointType;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="SharePointFieldAttribute"/> for the specified Sharepoint field name.
        /// </summary>
        /// <param name="spName">The name of the Sharepoint field to associate with this field.</param>
        /// <param name="sharePointType">The specific Sharepoint type to associate with this field.</param>
        public SharePointFieldAttribute(string spName, Type sharePointType)
        {
            // Sets both the name and the type, replacing the string default.
            this.SharePointFieldName = spName;
            this.SharePointType = sharePointType;
        }
    }
}
