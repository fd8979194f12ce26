namespace P6WSStubs.Ws.P6.NotebookTopic
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="NotebookTopicPortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/NotebookTopic/V1")]
    public class NotebookTopicServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public NotebookTopicServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_NotebookTopic_NotebookTopicService;
        }

        [SoapDocumentMethod("ReadNotebookTopics", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadNotebookTopicsResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/NotebookTopic/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public NotebookTopic[] ReadNotebookTopics([XmlElement("ReadNotebookTopics", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/NotebookTopic/V1")] ReadNotebookTopics ReadNotebookTopics1)
        {
            object[] results = this.Invoke("ReadNotebookTopics", new object[] {
                        ReadNotebookTopics1});
            return ((NotebookTopic[])(results[0]));
        }
    }
}
