namespace P6WSStubs.Ws.P6.RiskThresholdLevel {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void UpdateRiskThresholdLevelsCompletedEventHandler(object sender, UpdateRiskThresholdLevelsCompletedEventArgs e);
}
