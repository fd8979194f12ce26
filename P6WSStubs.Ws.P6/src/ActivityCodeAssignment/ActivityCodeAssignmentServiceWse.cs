namespace P6WSStubs.Ws.P6.ActivityCodeAssignment
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityCodeAssignmentPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
    public class ActivityCodeAssignmentServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityCodeAssignmentServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityCodeAssignmentService_ActivityCodeAssignmentService;
        }

        [SoapDocumentMethod("CreateActivityCodeAssignments", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("CreateActivityCodeAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
        [return: XmlArrayItem("ObjectId", IsNullable=false)]
        public int[] CreateActivityCodeAssignments([XmlArray("CreateActivityCodeAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")] [XmlArrayItem(IsNullable=false)] ActivityCodeAssignment[] CreateActivityCodeAssignments1)
        {
            object[] results = this.Invoke("CreateActivityCodeAssignments", new object[] {
                        CreateActivityCodeAssignments1});
            return ((int[])(results[0]));
        }

        [SoapDocumentMethod("ReadActivityCodeAssignments", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityCodeAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityCodeAssignment[] ReadActivityCodeAssignments([XmlElement("ReadActivityCodeAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")] ReadActivityCodeAssignments ReadActivityCodeAssignments1)
        {
            object[] results = this.Invoke("ReadActivityCodeAssignments", new object[] {
                        ReadActivityCodeAssignments1});
            return ((ActivityCodeAssignment[])(results[0]));
        }

        [SoapDocumentMethod("UpdateActivityCodeAssignments", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateActivityCodeAssignmentsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")]
        public UpdateActivityCodeAssignmentsResponse UpdateActivityCodeAssignments([XmlArray("UpdateActivityCodeAssignments", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityCodeAssignment/V1")] [XmlArrayItem(IsNullable=false)] ActivityCodeAssignment[] UpdateActivityCodeAssignments1)
        {
            object[] results = this.Invoke("UpdateActivityCodeAssignments", new object[] {
                        UpdateActivityCodeAssignments1});
            return ((UpdateActivityCodeAssignmentsResponse)(results[0]));
        }
    }
}
