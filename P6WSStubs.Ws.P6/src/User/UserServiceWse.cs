namespace P6WSStubs.Ws.P6.User
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="UserPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
    public class UserServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public UserServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_User_UserService;
        }

        [SoapDocumentMethod("ReadUsers", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadUsersResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public User[] ReadUsers([XmlElement("ReadUsers", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/User/V1")] ReadUsers ReadUsers1)
        {
            object[] results = this.Invoke("ReadUsers", new object[] {
                        ReadUsers1});
            return ((User[])(results[0]));
        }
    }
}
