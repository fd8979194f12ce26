namespace P6WSStubs.Ws.P6.Activity
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
    public class ActivityServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_Activity_ActivityService;
        }

        [SoapDocumentMethod("ReadActivities", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivitiesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public Activity[] ReadActivities([XmlElement("ReadActivities", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")] ReadActivities ReadActivities1)
        {
            object[] results = this.Invoke("ReadActivities", new object[] {
                        ReadActivities1});
            return ((Activity[])(results[0]));
        }

        [SoapDocumentMethod("UpdateActivities", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateActivitiesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")]
        public UpdateActivitiesResponse UpdateActivities([XmlArray("UpdateActivities", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Activity/V1")] [XmlArrayItem(IsNullable=false)] Activity[] UpdateActivities1)
        {
            object[] results = this.Invoke("UpdateActivities", new object[] {
                        UpdateActivities1});
            return ((UpdateActivitiesResponse)(results[0]));
        }
    }
}
