namespace P6WSStubs.Ws.P6.Document {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateDocumentsCompletedEventHandler(object sender, CreateDocumentsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteDocumentsCompletedEventHandler(object sender, DeleteDocumentsCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum DocumentDocumentType {

        [System.Xml.Serialization.XmlEnumAttribute("Non-Collaboration Document")]
        NonCollaborationDocument,

        [System.Xml.Serialization.XmlEnumAttribute("Collaboration Document")]
        CollaborationDocument,

        [System.Xml.Serialization.XmlEnumAttribute("Repository Document")]
        RepositoryDocument,
    }

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/Document/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum DocumentFieldType {

        Author,

        ContentRepositoryDocumentInternalId,

        CreateDate,

        CreateUser,

        Deliverable,

        Description,

        DocumentCategoryName,

        DocumentCategoryObjectId,

        DocumentStatusCodeName,

        DocumentStatusCodeObjectId,

        DocumentType,

        GUID,

        IsBaseline,

        IsTemplate,

        LastUpdateDate,

        LastUpdateUser,

        ObjectId,

        ParentObjectId,

        PrivateLocation,

        ProjectId,

        ProjectObjectId,

        PublicLocation,

        ReferenceNumber,

        ResourceId,

        ResourceName,

        ResourceObjectId,

        RevisionDate,

        SequenceNumber,

        Title,

        Version,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadDocumentPathCompletedEventHandler(object sender, ReadDocumentPathCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadDocumentsCompletedEventHandler(object sender, ReadDocumentsCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateDocumentsCompletedEventHandler(object sender, UpdateDocumentsCompletedEventArgs e);
}
