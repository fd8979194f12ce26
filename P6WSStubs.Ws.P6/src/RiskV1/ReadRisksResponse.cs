namespace P6WSStubs.Ws.P6.RiskV1 {
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.0.30319.1")]
    public delegate void ReadRisksCompletedEventHandler(object sender, ReadRisksCompletedEventArgs e);
}
