namespace P6WSStubs.Ws.P6.DocumentCategory {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateDocumentCategoriesCompletedEventHandler(object sender, CreateDocumentCategoriesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteDocumentCategoriesCompletedEventHandler(object sender, DeleteDocumentCategoriesCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/DocumentCategory/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum DocumentCategoryFieldType {

        CreateDate,

        CreateUser,

        LastUpdateDate,

        LastUpdateUser,

        Name,

        ObjectId,

        SequenceNumber,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadDocumentCategoriesCompletedEventHandler(object sender, ReadDocumentCategoriesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateDocumentCategoriesCompletedEventHandler(object sender, UpdateDocumentCategoriesCompletedEventArgs e);
}
