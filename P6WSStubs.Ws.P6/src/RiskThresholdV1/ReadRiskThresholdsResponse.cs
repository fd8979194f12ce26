namespace P6WSStubs.Ws.P6.RiskThresholdV1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadRiskThresholdsCompletedEventHandler(object sender, ReadRiskThresholdsCompletedEventArgs e);
}
