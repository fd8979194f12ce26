/*
 * Exposes a SharePoint client field's metadata through read-only properties. Each property reads
 * the wrapped client object on every access, and nothing is copied at construction.
 */
using MSSPClient = Microsoft.SharePoint.Client;

namespace ElbeRix.Flow.Connector.SharePoint.Model
{
    public class Field
    {
        private readonly MSSPClient.Field field;

        /// <summary>
        /// The client field is stored as given. A null field is kept, and the first property read
        /// then throws a NullReferenceException.
        /// </summary>
        public Field(MSSPClient.Field field)
        {
            this.field = field;
        }

        public string StaticName
        {
            get { return this.field.StaticName; }
        }

        public string Title
        {
            get { return this.field.Title; }
        }

        public string Description
        {
            get { return this.field.Description; }
        }

        public string DefaultValue
        {
            get { return this.field.DefaultValue; }
        }

        /// <summary>
        /// Reads the client's ReadOnlyField property. Only the name differs from the client API.
        /// </summary>
        public bool ReadOnly
        {
            get { return this.field.ReadOnlyField; }
        }

        public bool Required
        {
            get { return this.field.Required; }
        }

        public string TypeAsString
        {
            get { return this.field.TypeAsString; }
        }
    }
}
