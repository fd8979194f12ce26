namespace ElbeRix.Flow.Connector.M3
{
    /// <summary>
    /// Namespace-level copy of M3Transaction.TransactionType; members share names and order, so
    /// values match.
    /// </summary>
    public enum TransactionType
    {
        Single,
        Multiple,
        Update,
        Insert
    }
}
