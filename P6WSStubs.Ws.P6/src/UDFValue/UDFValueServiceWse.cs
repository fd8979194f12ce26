namespace P6WSStubs.Ws.P6.UDFValue
{
    using System.Web.Services.Description;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCode("System.Web.Services", "4.0.30319.1")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Web.Services.WebServiceBinding(Name="UDFValuePortBinding", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
    public class UDFValueServiceWse : Microsoft.Web.Services3.WebServicesClientProtocol
    {
        public UDFValueServiceWse()
        {
            this.Url = global::P6WSStubs.Properties.Settings.Default.P6WSStubs_Ws_P6_UDFValue_UDFValueService;
        }

        [SoapDocumentMethod("CreateUDFValues", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("CreateUDFValuesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
        [return: XmlArrayItem("ObjectId", IsNullable=false)]
        public int[] CreateUDFValues([XmlArray("CreateUDFValues", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")] [XmlArrayItem(IsNullable=false)] UDFValue[] CreateUDFValues1)
        {
            object[] results = this.Invoke("CreateUDFValues", new object[] {
                        CreateUDFValues1});
            return ((int[])(results[0]));
        }

        [SoapDocumentMethod("ReadUDFValues", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlArray("ReadUDFValuesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
        [return: XmlArrayItem(IsNullable=false)]
        public UDFValue[] ReadUDFValues([XmlElement("ReadUDFValues", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")] ReadUDFValues ReadUDFValues1)
        {
            object[] results = this.Invoke("ReadUDFValues", new object[] {
                        ReadUDFValues1});
            return ((UDFValue[])(results[0]));
        }

        [SoapDocumentMethod("UpdateUDFValues", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("UpdateUDFValuesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
        public UpdateUDFValuesResponse UpdateUDFValues([XmlArray("UpdateUDFValues", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")] [XmlArrayItem(IsNullable=false)] UDFValue[] UpdateUDFValues1)
        {
            object[] results = this.Invoke("UpdateUDFValues", new object[] {
                        UpdateUDFValues1});
            return ((UpdateUDFValuesResponse)(results[0]));
        }

        [SoapDocumentMethod("DeleteUDFValues", Use=SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Bare)]
        [return: XmlElement("DeleteUDFValuesResponse", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")]
        public DeleteUDFValuesResponse DeleteUDFValues([XmlArray("DeleteUDFValues", Namespace="http://xmlns.oracle.com/Primavera/P6/WS/UDFValue/V1")] [XmlArrayItem("ObjectId", IsNullable=false)] DeleteUDFValuesObjectId[] DeleteUDFValues1)
        {
            object[] results = this.Invoke("DeleteUDFValues", new object[] {
                        DeleteUDFValues1});
            return ((DeleteUDFValuesResponse)(results[0]));
        }
    }
}
