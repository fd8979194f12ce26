namespace P6WSStubs.Ws.P6.RiskMatrix {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateRiskMatricesCompletedEventHandler(object sender, UpdateRiskMatricesCompletedEventArgs e);
}
