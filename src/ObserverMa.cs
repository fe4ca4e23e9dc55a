using System;
using System.Collections.Generic;
using TorroNia;

/// <summary>
/// Observers by name: Notify calls every handler registered under the key, in the order registered.
/// </summary>
public class ObserverMa : Singleton<ObserverMa>
{
    private Dictionary<string, Action<object>> observers = new Dictionary<string, Action<object>>();

    private ObserverMa()
    {
    }

    public void Register(string key, Action<object> cb)
    {
        Action<object> old;
        observers.TryGetValue(key, out old);
        observers[key] = old + cb;
    }

    public void Notify(string key, object arg)
    {
        Action<object> cb;
        if (observers.TryGetValue(key, out cb))
        {
            cb(arg);
        }
    }
}
