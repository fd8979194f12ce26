/*
 * Holds one optional value in memory. It is empty until the first Put, and each Put replaces the
 * previous value.
 */
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.Services;

public class MemoryStore<T> : IStore<T>
{
    private IMaybe<T> _value;

    public IMaybe<T> Get() => _value;

    public void Put(T t)
    {
        _value = t.ToSome();
    }

    public MemoryStore()
    {
        _value = new None<T>();
    }
}
