namespace P6WSStubs.Ws.P6.RiskResponseActionImpact {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadRiskResponseActionImpactsCompletedEventHandler(object sender, ReadRiskResponseActionImpactsCompletedEventArgs e);
}
