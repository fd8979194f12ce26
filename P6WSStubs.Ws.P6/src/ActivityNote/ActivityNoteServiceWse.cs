namespace P6WSStubs.Ws.P6.ActivityNote
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="ActivityNotePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
    public class ActivityNoteServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public ActivityNoteServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_ActivityNote_ActivityNoteService;
        }

        [SoapDocumentMethod("CreateActivityNotes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("CreateActivityNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
        [return: XmlArrayItem("ObjectId", IsNullable=false)]
        public int[] CreateActivityNotes([XmlArray("CreateActivityNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")] [XmlArrayItem(IsNullable=false)] ActivityNote[] CreateActivityNotes1)
        {
            object[] results = this.Invoke("CreateActivityNotes", new object[] {
                        CreateActivityNotes1});
            return ((int[])(results[0]));
        }

        [SoapDocumentMethod("ReadActivityNotes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadActivityNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public ActivityNote[] ReadActivityNotes([XmlElement("ReadActivityNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")] ReadActivityNotes ReadActivityNotes1)
        {
            object[] results = this.Invoke("ReadActivityNotes", new object[] {
                        ReadActivityNotes1});
            return ((ActivityNote[])(results[0]));
        }

        [SoapDocumentMethod("UpdateActivityNotes", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateActivityNotesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")]
        public UpdateActivityNotesResponse UpdateActivityNotes([XmlArray("UpdateActivityNotes", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ActivityNote/V1")] [XmlArrayItem(IsNullable=false)] ActivityNote[] UpdateActivityNotes1)
        {
            object[] results = this.Invoke("UpdateActivityNotes", new object[] {
                        UpdateActivityNotes1});
            return ((UpdateActivityNotesResponse)(results[0]));
        }
    }
}
