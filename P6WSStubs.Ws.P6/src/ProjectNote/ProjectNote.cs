namespace P6WSStubs.Ws.P6.ProjectNote {
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://xmlns.oracle.com/Primavera/P6/WS/ProjectNote/V1")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.1026")]
    public enum ProjectNoteFieldType {
        
        /// <remarks/>
        AvailableForActivity,
        
        /// <remarks/>
        AvailableForEPS,
        
        /// <remarks/>
        AvailableForProject,
        
        /// <remarks/>
        AvailableForWBS,
        
        /// <remarks/>
        CreateDate,
        
        /// <remarks/>
        CreateUser,
        
        /// <remarks/>
        IsBaseline,
        
        /// <remarks/>
        IsTemplate,
        
        /// <remarks/>
        LastUpdateDate,
        
        /// <remarks/>
        LastUpdateUser,
        
        /// <remarks/>
        Note,
        
        /// <remarks/>
        NotebookTopicName,
        
        /// <remarks/>
        NotebookTopicObjectId,
        
        /// <remarks/>
        ObjectId,
        
        /// <remarks/>
        ProjectId,
        
        /// <remarks/>
        ProjectObjectId,
        
        /// <remarks/>
        RawTextNote,
        
        /// <remarks/>
        WBSCode,
        
        /// <remarks/>
        WBSName,
        
        /// <remarks/>
        WBSObjectId,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateProjectNotesCompletedEventHandler(object sender, CreateProjectNotesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectNotesCompletedEventHandler(object sender, ReadProjectNotesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectNotesCompletedEventHandler(object sender, UpdateProjectNotesCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void DeleteProjectNotesCompletedEventHandler(object sender, DeleteProjectNotesCompletedEventArgs e);
}
