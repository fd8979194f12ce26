/*
 * Transaction-related adornments, with explicit values starting from zero for no backing.
 */
namespace ElbeRix.Flow.Designer.Data
{
    public enum AdornmentType
    {
        NoBacking = 0,
        StartTransaction = 1,
        EndTransaction = 2,
        BetweenTransactions = 3,
        InTransaction = 4
    }
}
