namespace P6WSStubs.Ws.P6.Role {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateRolesCompletedEventHandler(object sender, UpdateRolesCompletedEventArgs e);
}
