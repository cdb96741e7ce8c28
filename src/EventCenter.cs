using System;
using System.Collections.Generic;

/// <summary>
/// Static message hub: listeners added for an event are combined into one delegate, and a
/// broadcast calls them all. An event nobody listens to is ignored.
/// </summary>
public static class EventCenter
{
    static Dictionary<MyEventType, Delegate> _events = new Dictionary<MyEventType, Delegate>();

    static void Add(MyEventType eventType, Delegate callBack)
    {
        Delegate current;
        _events.TryGetValue(eventType, out current);
        // Combining delegates of another signature throws, so a listener of the wrong form is
        // reported when it is added.
        _events[eventType] = Delegate.Combine(current, callBack);
    }

    public static void AddListener(MyEventType eventType, CallBack callBack)
    {
        Add(eventType, callBack);
    }

    public static void AddListener<T>(MyEventType eventType, CallBack<T> callBack)
    {
        Add(eventType, callBack);
    }

    public static void AddListener<T, X>(MyEventType eventType, CallBack<T, X> callBack)
    {
        Add(eventType, callBack);
    }

    public static void AddListener<T, X, Y>(MyEventType eventType, CallBack<T, X, Y> callBack)
    {
        Add(eventType, callBack);
    }

    public static void AddListener<T, X, Y, Z>(MyEventType eventType, CallBack<T, X, Y, Z> callBack)
    {
        Add(eventType, callBack);
    }

    public static void Broadcast(MyEventType eventType)
    {
        Delegate d;
        if (_events.TryGetValue(eventType, out d))
        {
            ((CallBack)d)();
        }
    }

    public static void Broadcast<T>(MyEventType eventType, T arg)
    {
        Delegate d;
        if (_events.TryGetValue(eventType, out d))
        {
            ((CallBack<T>)d)(arg);
        }
    }

    public static void Broadcast<T, X>(MyEventType eventType, T arg1, X arg2)
    {
        Delegate d;
        if (_events.TryGetValue(eventType, out d))
        {
            ((CallBack<T, X>)d)(arg1, arg2);
        }
    }

    public static void Broadcast<T, X, Y>(MyEventType eventType, T arg1, X arg2, Y arg3)
    {
        Delegate d;
        if (_events.TryGetValue(eventType, out d))
        {
            ((CallBack<T, X, Y>)d)(arg1, arg2, arg3);
        }
    }

    public static void Broadcast<T, X, Y, Z>(MyEventType eventType, T arg1, X arg2, Y arg3, Z arg4)
    {
        Delegate d;
        if (_events.TryGetValue(eventType, out d))
        {
            ((CallBack<T, X, Y, Z>)d)(arg1, arg2, arg3, arg4);
        }
    }
}
