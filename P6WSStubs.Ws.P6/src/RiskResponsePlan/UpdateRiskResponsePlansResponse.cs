namespace P6WSStubs.Ws.P6.RiskResponsePlan {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateRiskResponsePlansCompletedEventHandler(object sender, UpdateRiskResponsePlansCompletedEventArgs e);
}
