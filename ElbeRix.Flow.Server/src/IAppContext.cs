/*
 * Exposes the MotherShip service root and whether a user agent is present.
 */
namespace ElbeRix.Flow.Server
{
    public interface IAppContext
    {
        IMotherShip MotherShip { get; }
        bool HasUserAgent { get; }
    }
}
