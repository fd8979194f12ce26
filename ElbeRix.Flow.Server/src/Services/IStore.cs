/*
 * Stores one value of T; Get returns it as an IMaybe, which allows for no value.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.Services
{
    public interface IStore<T>
    {
        void Put(T t);
        IMaybe<T> Get();
    }
}
