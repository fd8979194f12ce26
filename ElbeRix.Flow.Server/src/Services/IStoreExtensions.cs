using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Server.Services;

public static class IStoreExtensions
{
    /// <summary>
    /// The getter runs and its value is stored only when the store holds no value yet.
    /// </summary>
    public static T GetOrPut<T>(this IStore<T> store, Func<T> getter) => store.Get().Otherwise(() => store.PutAndReturn(getter()));
    
    public static T PutAndReturn<T>(this IStore<T> store, T value)
    {
        store.Put(value);
        return value;
    }
}
