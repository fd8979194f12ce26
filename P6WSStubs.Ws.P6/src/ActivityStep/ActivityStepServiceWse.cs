namespace P6WSStubs.Ws.P6.ActivityStep
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityStepPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
    public class ActivityStepServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityStepServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityStep_ActivityStepService;
        }

        [SoapDocumentMethod("CreateActivitySteps", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("CreateActivityStepsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
        [return: XmlArrayItem("ObjectId", IsNullable=false)]
        public int[] CreateActivitySteps([XmlArray("CreateActivitySteps", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")] [XmlArrayItem(IsNullable=false)] ActivityStep[] CreateActivitySteps1)
        {
            object[] results = this.Invoke("CreateActivitySteps", new object[] {
                        CreateActivitySteps1});
            return ((int[])(results[0]));
        }

        [SoapDocumentMethod("ReadActivitySteps", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityStepsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityStep[] ReadActivitySteps([XmlElement("ReadActivitySteps", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")] ReadActivitySteps ReadActivitySteps1)
        {
            object[] results = this.Invoke("ReadActivitySteps", new object[] {
                        ReadActivitySteps1});
            return ((ActivityStep[])(results[0]));
        }

        [SoapDocumentMethod("UpdateActivitySteps", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateActivityStepsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")]
        public UpdateActivityStepsResponse UpdateActivitySteps([XmlArray("UpdateActivitySteps", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityStep/V1")] [XmlArrayItem(IsNullable=false)] ActivityStep[] UpdateActivitySteps1)
        {
            object[] results = this.Invoke("UpdateActivitySteps", new object[] {
                        UpdateActivitySteps1});
            return ((UpdateActivityStepsResponse)(results[0]));
        }
    }
}
