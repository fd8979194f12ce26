namespace P6WSStubs.Ws.P6.RiskMatrixScore {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void CreateRiskMatrixScoresCompletedEventHandler(object sender, CreateRiskMatrixScoresCompletedEventArgs e);
}
