namespace P6WSStubs.Ws.P6.EPSNote {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateEPSNotesCompletedEventHandler(object sender, CreateEPSNotesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteEPSNotesCompletedEventHandler(object sender, DeleteEPSNotesCompletedEventArgs e);

    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/EPSNote/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum EPSNoteFieldType {

        CreateDate,

        CreateUser,

        EPSId,

        EPSName,

        EPSObjectId,

        LastUpdateDate,

        LastUpdateUser,

        Note,

        NotebookTopicName,

        NotebookTopicObjectId,

        ObjectId,

        RawTextNote,
    }
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadEPSNotesCompletedEventHandler(object sender, ReadEPSNotesCompletedEventArgs e);
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateEPSNotesCompletedEventHandler(object sender, UpdateEPSNotesCompletedEventArgs e);
}
