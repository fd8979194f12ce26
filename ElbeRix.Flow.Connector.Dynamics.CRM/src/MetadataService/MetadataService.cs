// Client proxy of the Dynamics CRM 4.0 MetadataService web service (MetadataService.asmx), in the
// style of a generated SoapHttpClientProtocol proxy, with only the requests and types the connector
// and its editor use.
namespace ElbeRix.Flow.Connector.Dynamics.CRM.MetadataService {
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="MetadataServiceSoap", Namespace=MetadataService.WebServicesNamespace)]
    public partial class MetadataService : SoapHttpClientProtocol {
        /// <summary>
        /// This string names the binding and prefixes the SOAP action of Execute, so every call is
        /// sent with this namespace followed by "/Execute". It is also the namespace of the request
        /// and response elements and of the shared base types. Changing it therefore changes every
        /// message.
        /// </summary>
        public const string WebServicesNamespace = "http://schemas.microsoft.com/crm/2007/WebServices";

        /// <summary>
        /// The SoapHeader attribute on Execute names this property, so whatever token it holds when
        /// Execute runs is sent as the request's SOAP header. It must be set before the call.
        /// </summary>
        public CrmAuthenticationToken CrmAuthenticationTokenValue { get; set; }

        /// <remarks/>
        [SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [SoapDocumentMethodAttribute(WebServicesNamespace + "/Execute", RequestNamespace=WebServicesNamespace, ResponseNamespace=WebServicesNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElementAttribute("Response")]
        public MetadataServiceResponse Execute([XmlElementAttribute("Request")] MetadataServiceRequest request) {
            // Invoke serializes the argument as the wrapped Request element. It returns the
            // deserialized out parts of the answer, with the Response element first.
            object[] results = this.Invoke("Execute", new object[] { request });
            // Execute returns the abstract response type. The caller casts it to the concrete
            // response that matches its request, for example RetrieveAllEntitiesResponse for a
            // RetrieveAllEntitiesRequest.
            return ((MetadataServiceResponse)(results[0]));
        }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/CoreTypes")]
    [XmlRootAttribute(Namespace=MetadataService.WebServicesNamespace, IsNullable=true)]
    public partial class CrmAuthenticationToken : SoapHeader {
        /// <summary>
        /// The header type is typed in the CoreTypes namespace, while its root element uses the web
        /// services namespace, so these properties serialize in CoreTypes.
        /// </summary>
        public int AuthenticationType { get; set; }
        public string CrmTicket { get; set; }
        public string OrganizationName { get; set; }
        public System.Guid CallerId { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=MetadataService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(RetrieveAllEntitiesRequest))]
    [XmlIncludeAttribute(typeof(RetrieveAttributeRequest))]
    public abstract partial class MetadataServiceRequest {
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=MetadataService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(RetrieveAllEntitiesResponse))]
    [XmlIncludeAttribute(typeof(RetrieveAttributeResponse))]
    public abstract partial class MetadataServiceResponse {
    }

    public partial class RetrieveAllEntitiesRequest : MetadataServiceRequest {
        /// <summary>
        /// MetadataItems is a flags value, so parts combine bitwise. For example, IncludeAttributes
        /// | IncludeRelationships is 2 + 8 = 10.
        /// </summary>
        public MetadataItems MetadataItems { get; set; }
        public bool RetrieveAsIfPublished { get; set; }
    }

    public partial class RetrieveAllEntitiesResponse : MetadataServiceResponse {
        /// <summary>
        /// The elements are declared as the abstract CrmMetadata. Each one comes back as the
        /// XmlInclude subtype that its xsi:type names, such as EntityMetadata, and has to be cast.
        /// </summary>
        public CrmMetadata[] CrmMetadata { get; set; }
    }

    public partial class RetrieveAttributeRequest : MetadataServiceRequest {
        public string EntityLogicalName { get; set; }
        public string LogicalName { get; set; }
        public bool RetrieveAsIfPublished { get; set; }
    }

    public partial class RetrieveAttributeResponse : MetadataServiceResponse {
        /// <summary>
        /// The attribute may come back as PicklistAttributeMetadata, StatusAttributeMetadata or
        /// StateAttributeMetadata. These are the subclasses here that carry Options, so a cast is
        /// needed to read them.
        /// </summary>
        public AttributeMetadata AttributeMetadata { get; set; }
    }

    [System.Flags]
    public enum MetadataItems {
        EntitiesOnly = 1,
        IncludeAttributes = 2,
        IncludePrivileges = 4,
        IncludeRelationships = 8,
        /// <summary>
        /// All is 1 | 2 | 4 | 8 = 15, so it includes EntitiesOnly as well as every Include bit.
        /// </summary>
        All = 15,
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=MetadataService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(EntityMetadata))]
    [XmlIncludeAttribute(typeof(AttributeMetadata))]
    [XmlIncludeAttribute(typeof(PicklistAttributeMetadata))]
    [XmlIncludeAttribute(typeof(StatusAttributeMetadata))]
    [XmlIncludeAttribute(typeof(StateAttributeMetadata))]
    public abstract partial class CrmMetadata {
    }

    public partial class EntityMetadata : CrmMetadata {
        public string LogicalName { get; set; }
        public CrmLabel DisplayName { get; set; }
        public CrmBoolean IsCustomEntity { get; set; }
        public CrmBoolean IsCustomizable { get; set; }
        public string PrimaryKey { get; set; }
        /// <summary>
        /// Each item is written as an Attribute element inside Attributes.
        /// </summary>
        [XmlArrayItemAttribute("Attribute")]
        public AttributeMetadata[] Attributes { get; set; }
    }

    public partial class AttributeMetadata : CrmMetadata {
        public string LogicalName { get; set; }
        public CrmLabel DisplayName { get; set; }
        public CrmAttributeType AttributeType { get; set; }
        public CrmBoolean IsCustomField { get; set; }
        public CrmAttributeRequiredLevel RequiredLevel { get; set; }
        public CrmBoolean ValidForCreate { get; set; }
        public CrmBoolean ValidForUpdate { get; set; }
        public CrmBoolean ValidForRead { get; set; }
        public string DefaultValue { get; set; }
    }

    public partial class PicklistAttributeMetadata : AttributeMetadata {
        public Option[] Options { get; set; }
    }

    public partial class StatusAttributeMetadata : AttributeMetadata {
        public Option[] Options { get; set; }
    }

    public partial class StateAttributeMetadata : AttributeMetadata {
        public Option[] Options { get; set; }
    }

    public partial class Option {
        public CrmLabel Label { get; set; }
        public CrmNumber Value { get; set; }
    }

    public partial class CrmLabel {
        /// <summary>
        /// Items serialize as LocLabel elements. UserLocLabel below is a separate single label
        /// outside this array.
        /// </summary>
        [XmlArrayItemAttribute("LocLabel")]
        public LocLabel[] LocLabels { get; set; }
        public LocLabel UserLocLabel { get; set; }
    }

    public partial class LocLabel {
        public string Label { get; set; }
        public CrmNumber LanguageCode { get; set; }
    }

    public partial class CrmNumber {
        /// <summary>
        /// formattedvalue is read from an XML attribute and Value from the element's text. For
        /// example, an element with formattedvalue="1,000" and text 1000 gives Value 1000.
        /// </summary>
        [XmlAttributeAttribute()]
        public string formattedvalue { get; set; }
        /// <summary>
        /// The text must parse as an int, or deserialization of the whole response fails.
        /// </summary>
        [XmlTextAttribute()]
        public int Value { get; set; }
    }

    public partial class CrmBoolean {
        /// <summary>
        /// The text must be a valid xs:boolean such as true or false, or deserialization fails.
        /// </summary>
        [XmlTextAttribute()]
        public bool Value { get; set; }
    }

    public partial class CrmAttributeType {
        /// <summary>
        /// XmlSerializer matches the text to an AttributeType member by name. An unknown name makes
        /// deserialization throw.
        /// </summary>
        [XmlTextAttribute()]
        public AttributeType Value { get; set; }
    }

    public partial class CrmAttributeRequiredLevel {
        [XmlTextAttribute()]
        public AttributeRequiredLevel Value { get; set; }
    }

    /// <summary>
    /// XML values map to these member names, not to their positions. Renaming a member changes what
    /// it matches, while reordering members does not.
    /// </summary>
    public enum AttributeType { Boolean, Customer, DateTime, Decimal, Float, Integer, Internal, Lookup, Memo, Money, Owner, PartyList, Picklist, PrimaryKey, State, Status, String, UniqueIdentifier, Virtual }

    /// <summary>
    /// These names are matched exactly against the text of CrmAttributeRequiredLevel, just as
    /// AttributeType is.
    /// </summary>
    public enum AttributeRequiredLevel { None, SystemRequired, Required, Recommended, ReadOnly }
}
