namespace P6WSStubs.Ws.P6.DocumentStatusCode {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateDocumentStatusCodesCompletedEventHandler(object sender, CreateDocumentStatusCodesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteDocumentStatusCodesCompletedEventHandler(object sender, DeleteDocumentStatusCodesCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/DocumentStatusCode/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum DocumentStatusCodeFieldType {

        CreateDate,

        CreateUser,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        ObjectId,

        SequenceNumber,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadDocumentStatusCodesCompletedEventHandler(object sender, ReadDocumentStatusCodesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateDocumentStatusCodesCompletedEventHandler(object sender, UpdateDocumentStatusCodesCompletedEventArgs e);
}
