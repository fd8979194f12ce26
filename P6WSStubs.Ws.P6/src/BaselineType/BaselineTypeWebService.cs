namespace P6WSStubs.Ws.P6.BaselineType {

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateBaselineTypesCompletedEventHandler(object sender, UpdateBaselineTypesCompletedEventArgs e);
}
