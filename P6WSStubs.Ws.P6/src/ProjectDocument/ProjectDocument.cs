namespace P6WSStubs.Ws.P6.ProjectDocument {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadProjectDocumentsCompletedEventHandler(object sender, ReadProjectDocumentsCompletedEventArgs e);
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateProjectDocumentsCompletedEventHandler(object sender, UpdateProjectDocumentsCompletedEventArgs e);
}
