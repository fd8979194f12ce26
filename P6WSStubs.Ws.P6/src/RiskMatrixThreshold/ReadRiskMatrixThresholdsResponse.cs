namespace P6WSStubs.Ws.P6.RiskMatrixThreshold {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadRiskMatrixThresholdsCompletedEventHandler(object sender, ReadRiskMatrixThresholdsCompletedEventArgs e);
}
