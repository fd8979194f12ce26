// Client proxy of the Dynamics CRM 4.0 CrmService web service (crmservice.asmx), in the style of a
// generated SoapHttpClientProtocol proxy, with only the operations and types the connector uses.
namespace ElbeRix.Flow.Connector.Dynamics.CRM.CrmService {
    using System;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [WebServiceBindingAttribute(Name="CrmServiceSoap", Namespace=CrmService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(BusinessEntity))]
    public partial class CrmService : SoapHttpClientProtocol {
        /// <summary>
        /// XML namespace of the operations and of the entity, request and response types; each
        /// SOAPAction is built from it, for example WebServicesNamespace + "/Create" for Create.
        /// </summary>
        public const string WebServicesNamespace = "http://schemas.microsoft.com/crm/2007/WebServices";

        /// <summary>
        /// Every operation names this property in a SoapHeader attribute, so each call sends
        /// whatever token it holds at that moment; it must be set before calling.
        /// </summary>
        public CrmAuthenticationToken CrmAuthenticationTokenValue { get; set; }

        /// <summary>
        /// Also named in a SoapHeader attribute on each of the four operations, so it is read at
        /// call time in the same way as the authentication token.
        /// </summary>
        public CallerOriginToken CallerOriginTokenValue { get; set; }

        /// <remarks/>
        [SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [SoapHeaderAttribute("CallerOriginTokenValue")]
        [SoapDocumentMethodAttribute(WebServicesNamespace + "/Create", RequestNamespace=WebServicesNamespace, ResponseNamespace=WebServicesNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Guid Create(BusinessEntity entity) {
            // Invoke finds this method's SOAP attributes by the name "Create", so the string must
            // match the method name; the first result part is the new record's id, unboxed to
            // Guid, and a server fault surfaces as a SoapException from Invoke.
            object[] results = this.Invoke("Create", new object[] { entity });
            return ((Guid)(results[0]));
        }

        /// <remarks/>
        [SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [SoapHeaderAttribute("CallerOriginTokenValue")]
        [SoapDocumentMethodAttribute(WebServicesNamespace + "/Update", RequestNamespace=WebServicesNamespace, ResponseNamespace=WebServicesNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void Update(BusinessEntity entity) {
            // Update has no return part, so the result array is ignored; errors still arrive as a
            // SoapException.
            this.Invoke("Update", new object[] { entity });
        }

        /// <remarks/>
        [SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [SoapHeaderAttribute("CallerOriginTokenValue")]
        [SoapDocumentMethodAttribute(WebServicesNamespace + "/Delete", RequestNamespace=WebServicesNamespace, ResponseNamespace=WebServicesNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void Delete(string entityName, Guid id) {
            // The record to remove is named by its entity's logical name plus its id, not by a
            // BusinessEntity instance.
            this.Invoke("Delete", new object[] { entityName, id });
        }

        /// <remarks/>
        [SoapHeaderAttribute("CrmAuthenticationTokenValue")]
        [SoapHeaderAttribute("CallerOriginTokenValue")]
        [SoapDocumentMethodAttribute(WebServicesNamespace + "/Execute", RequestNamespace=WebServicesNamespace, ResponseNamespace=WebServicesNamespace, Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        [return: XmlElementAttribute("Response")]
        public Response Execute([XmlElementAttribute("Request")] Request request) {
            // Request is abstract: the serializer can write only the concrete types listed in
            // XmlInclude on Request, so a new request type must be added there or serialization
            // fails.
            object[] results = this.Invoke("Execute", new object[] { request });
            // The element is read as its concrete type from the same XmlInclude list on Response,
            // for example a RetrieveMultipleResponse; callers downcast to reach its fields.
            return ((Response)(results[0]));
        }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace="http://schemas.microsoft.com/crm/2007/CoreTypes")]
    [XmlIncludeAttribute(typeof(ApplicationOrigin))]
    [XmlIncludeAttribute(typeof(AsyncServiceOrigin))]
    public abstract partial class CallerOrigin {
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(DynamicEntity))]
    public abstract partial class BusinessEntity {
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    public partial class DynamicEntity : BusinessEntity {
        /// <summary>
        /// Written as a Properties element with one Property child per item; each child carries
        /// xsi:type for its concrete subclass, which must be in the XmlInclude list on Property.
        /// </summary>
        [XmlArrayItemAttribute("Property")]
        public Property[] Properties { get; set; }

        /// <summary>
        /// The entity's logical name, written as an attribute of the entity element rather than as
        /// a child.
        /// </summary>
        [XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    public partial class BusinessEntityCollection {
        /// <summary>
        /// Logical name of the entity all returned records belong to.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Each BusinessEntity element is read by its xsi:type; DynamicEntity is the one subtype
        /// included on BusinessEntity, so results come back as DynamicEntity.
        /// </summary>
        [XmlArrayItemAttribute("BusinessEntity")]
        public BusinessEntity[] BusinessEntities { get; set; }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(KeyProperty))]
    [XmlIncludeAttribute(typeof(UniqueIdentifierProperty))]
    [XmlIncludeAttribute(typeof(StringProperty))]
    [XmlIncludeAttribute(typeof(CrmNumberProperty))]
    [XmlIncludeAttribute(typeof(CrmFloatProperty))]
    [XmlIncludeAttribute(typeof(CrmDecimalProperty))]
    [XmlIncludeAttribute(typeof(CrmDateTimeProperty))]
    [XmlIncludeAttribute(typeof(CrmBooleanProperty))]
    [XmlIncludeAttribute(typeof(StatusProperty))]
    [XmlIncludeAttribute(typeof(StateProperty))]
    [XmlIncludeAttribute(typeof(PicklistProperty))]
    [XmlIncludeAttribute(typeof(OwnerProperty))]
    [XmlIncludeAttribute(typeof(LookupProperty))]
    [XmlIncludeAttribute(typeof(CustomerProperty))]
    [XmlIncludeAttribute(typeof(CrmMoneyProperty))]
    public abstract partial class Property {
        /// <summary>
        /// The attribute's logical name goes in an XML attribute, leaving the subclass's Value as
        /// the element's content.
        /// </summary>
        [XmlAttributeAttribute()]
        public string Name { get; set; }
    }

    public partial class KeyProperty : Property { public Key Value { get; set; } }
    public partial class UniqueIdentifierProperty : Property { public UniqueIdentifier Value { get; set; } }
    public partial class StringProperty : Property { public string Value { get; set; } }
    public partial class CrmNumberProperty : Property { public CrmNumber Value { get; set; } }
    public partial class CrmFloatProperty : Property { public CrmFloat Value { get; set; } }
    public partial class CrmDecimalProperty : Property { public CrmDecimal Value { get; set; } }
    public partial class CrmDateTimeProperty : Property { public CrmDateTime Value { get; set; } }
    public partial class CrmBooleanProperty : Property { public CrmBoolean Value { get; set; } }
    public partial class StatusProperty : Property { public Status Value { get; set; } }
    public partial class StateProperty : Property { public string Value { get; set; } }
    public partial class PicklistProperty : Property { public Picklist Value { get; set; } }
    public partial class OwnerProperty : Property { public Owner Value { get; set; } }
    public partial class LookupProperty : Property { public Lookup Value { get; set; } }
    public partial class CustomerProperty : Property { public Customer Value { get; set; } }
    public partial class CrmMoneyProperty : Property { public CrmMoney Value { get; set; } }

    /// <remarks/>
    public partial class Key {
        /// <summary>
        /// Hidden from the serializer; Text below carries the Guid as element text instead.
        /// </summary>
        [XmlIgnoreAttribute()]
        public Guid Value { get; set; }

        /// <summary>The element text; the serializer takes no Guid as text.</summary>
        [XmlTextAttribute()]
        public string Text { get => Value.ToString(); set => Value = new Guid(value); }
    }

    // The nullable CRM value types: the value is the element text, IsNull an attribute (references
    // also name their entity in the type attribute).
    public partial class UniqueIdentifier {
        /// <summary>
        /// Written as the IsNull attribute when IsNullSpecified is true.
        /// </summary>
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        /// <summary>
        /// XmlSerializer's "Specified" convention: while false, the default, IsNull is left out of
        /// the XML, and on reading it becomes true when the attribute is present.
        /// </summary>
        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// The Guid itself, reached by the serializer only through Text.
        /// </summary>
        [XmlIgnoreAttribute()]
        public Guid Value { get; set; }

        /// <summary>
        /// The getter writes Guid.ToString()'s hyphenated 32-hex-digit form; the setter uses new
        /// Guid(string), which throws FormatException on text that is not a Guid.
        /// </summary>
        [XmlTextAttribute()]
        public string Text { get => Value.ToString(); set => Value = new Guid(value); }
    }

    public partial class CrmNumber {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Written as the element text through XmlConvert, so 42 becomes "42" whatever the current
        /// culture.
        /// </summary>
        [XmlTextAttribute()]
        public int Value { get; set; }
    }

    public partial class CrmFloat {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Culture-independent text, so 1.5 is written as "1.5", never "1,5".
        /// </summary>
        [XmlTextAttribute()]
        public double Value { get; set; }
    }

    public partial class CrmDecimal {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Culture-independent decimal text, for example 12.50.
        /// </summary>
        [XmlTextAttribute()]
        public decimal Value { get; set; }
    }

    public partial class CrmDateTime {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// A plain string, passed through without any date formatting, so the caller must supply
        /// text in the form the service accepts.
        /// </summary>
        [XmlTextAttribute()]
        public string Value { get; set; }
    }

    public partial class CrmBoolean {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Written as "true" or "false".
        /// </summary>
        [XmlTextAttribute()]
        public bool Value { get; set; }
    }

    public partial class Status {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// The status code as an integer.
        /// </summary>
        [XmlTextAttribute()]
        public int Value { get; set; }
    }

    public partial class Picklist {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// The chosen option's integer value, not its label.
        /// </summary>
        [XmlTextAttribute()]
        public int Value { get; set; }
    }

    public partial class CrmMoney {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// The amount as culture-independent decimal text.
        /// </summary>
        [XmlTextAttribute()]
        public decimal Value { get; set; }
    }

    public partial class Owner {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Lower-case name because it is also the XML attribute name; holds the entity the
        /// reference points at, for example systemuser from the EntityName enum.
        /// </summary>
        [XmlAttributeAttribute()]
        public string type { get; set; }

        /// <summary>
        /// The referenced record's id, written only through Text.
        /// </summary>
        [XmlIgnoreAttribute()]
        public Guid Value { get; set; }

        /// <summary>
        /// Converts between Guid and text in the same way as Key.Text.
        /// </summary>
        [XmlTextAttribute()]
        public string Text { get => Value.ToString(); set => Value = new Guid(value); }
    }

    public partial class Lookup {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Entity name of the referenced record, written as the type attribute.
        /// </summary>
        [XmlAttributeAttribute()]
        public string type { get; set; }

        [XmlIgnoreAttribute()]
        public Guid Value { get; set; }

        /// <summary>
        /// Same Guid-to-text conversion as Key.Text; bad text throws FormatException on reading.
        /// </summary>
        [XmlTextAttribute()]
        public string Text { get => Value.ToString(); set => Value = new Guid(value); }
    }

    public partial class Customer {
        [XmlAttributeAttribute()]
        public bool IsNull { get; set; }

        [XmlIgnoreAttribute()]
        public bool IsNullSpecified { get; set; }

        /// <summary>
        /// Names the entity the customer reference points at.
        /// </summary>
        [XmlAttributeAttribute()]
        public string type { get; set; }

        [XmlIgnoreAttribute()]
        public Guid Value { get; set; }

        /// <summary>
        /// Same Guid-to-text conversion as Key.Text.
        /// </summary>
        [XmlTextAttribute()]
        public string Text { get => Value.ToString(); set => Value = new Guid(value); }
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(ExecuteFetchRequest))]
    [XmlIncludeAttribute(typeof(QueryExpressionToFetchXmlRequest))]
    [XmlIncludeAttribute(typeof(RetrieveMultipleRequest))]
    [XmlIncludeAttribute(typeof(WhoAmIRequest))]
    public abstract partial class Request {
    }

    /// <remarks/>
    [XmlTypeAttribute(Namespace=CrmService.WebServicesNamespace)]
    [XmlIncludeAttribute(typeof(ExecuteFetchResponse))]
    [XmlIncludeAttribute(typeof(QueryExpressionToFetchXmlResponse))]
    [XmlIncludeAttribute(typeof(RetrieveMultipleResponse))]
    [XmlIncludeAttribute(typeof(WhoAmIResponse))]
    public abstract partial class Response {
    }

    public partial class ExecuteFetchRequest : Request { public string FetchXml { get; set; } }
    public partial class ExecuteFetchResponse : Response { public string FetchXmlResult { get; set; } }
    public partial class QueryExpressionToFetchXmlRequest : Request { public QueryBase Query { get; set; } }
    public partial class QueryExpressionToFetchXmlResponse : Response { public string FetchXml { get; set; } }
    public partial class RetrieveMultipleRequest : Request { public QueryBase Query { get; set; } }
    public partial class RetrieveMultipleResponse : Response { public BusinessEntityCollection BusinessEntityCollection { get; set; } }
    public partial class WhoAmIRequest : Request { }
    public partial class WhoAmIResponse : Response { }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(QueryExpression))]
    public abstract partial class QueryBase {
        /// <summary>
        /// Logical name of the entity the query runs against.
        /// </summary>
        public string EntityName { get; set; }

        /// <summary>
        /// Abstract; ColumnSet is the one included subtype, so it is always written with xsi:type
        /// ColumnSet.
        /// </summary>
        public ColumnSetBase ColumnSet { get; set; }
    }

    public partial class QueryExpression : QueryBase {
        /// <summary>
        /// Root filter; its operator joins its own conditions and any nested filters.
        /// </summary>
        public FilterExpression Criteria { get; set; }

        /// <summary>
        /// Each item becomes an Order element; the list order is the sort priority.
        /// </summary>
        [XmlArrayItemAttribute("Order")]
        public OrderExpression[] Orders { get; set; }
    }

    /// <remarks/>
    [XmlIncludeAttribute(typeof(ColumnSet))]
    public abstract partial class ColumnSetBase {
    }

    public partial class ColumnSet : ColumnSetBase {
        /// <summary>
        /// Each requested column becomes an Attribute element holding its logical name.
        /// </summary>
        [XmlArrayItemAttribute("Attribute")]
        public string[] Attributes { get; set; }
    }

    public partial class FilterExpression {
        /// <summary>
        /// Serialized by name, And or Or, and applies to both Conditions and Filters of this
        /// filter.
        /// </summary>
        public LogicalOperator FilterOperator { get; set; }

        /// <summary>
        /// Each condition becomes a Condition element.
        /// </summary>
        [XmlArrayItemAttribute("Condition")]
        public ConditionExpression[] Conditions { get; set; }

        /// <summary>
        /// Nested filters make the tree recursive, so (a AND b) OR c is an Or filter holding an And
        /// filter plus one condition.
        /// </summary>
        [XmlArrayItemAttribute("Filter")]
        public FilterExpression[] Filters { get; set; }
    }

    public partial class ConditionExpression {
        public string AttributeName { get; set; }

        public ConditionOperator Operator { get; set; }

        /// <summary>
        /// Values are typed object, so each Value element gets an xsi:type from its runtime type,
        /// for example xsd:string for a string; types the serializer does not know make
        /// serialization throw.
        /// </summary>
        [XmlArrayItemAttribute("Value")]
        public object[] Values { get; set; }
    }

    public partial class OrderExpression {
        public string AttributeName { get; set; }

        /// <summary>
        /// Serialized by member name, Ascending or Descending.
        /// </summary>
        public OrderType OrderType { get; set; }
    }

    /// <summary>The entity names the connector refers to (owners are system users).</summary>
    public enum EntityName { systemuser }

    /// <summary>
    /// Enum members are written by name, so renaming one changes the XML the service receives.
    /// </summary>
    public enum LogicalOperator { And, Or }

    /// <summary>
    /// Member names are the wire values.
    /// </summary>
    public enum OrderType { Ascending, Descending }

    /// <summary>
    /// Written by member name, for example GreaterEqual, so the spelling must match what the
    /// service expects.
    /// </summary>
    public enum ConditionOperator { Equal, NotEqual, GreaterThan, LessThan, GreaterEqual, LessEqual, Like, NotLike, Null, NotNull }
}
