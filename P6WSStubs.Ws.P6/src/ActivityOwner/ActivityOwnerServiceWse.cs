namespace P6WSStubs.Ws.P6.ActivityOwner
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityOwnerPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")]
    public class ActivityOwnerServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityOwnerServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityOwner_ActivityOwnerService;
        }

        [SoapDocumentMethod("ReadActivityOwners", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityOwnersResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityOwner[] ReadActivityOwners([XmlElement("ReadActivityOwners", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityOwner/V1")] ReadActivityOwners ReadActivityOwners1)
        {
            object[] results = this.Invoke("ReadActivityOwners", new object[] {
                        ReadActivityOwners1});
            return ((ActivityOwner[])(results[0]));
        }
    }
}
