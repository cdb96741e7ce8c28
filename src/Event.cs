/*
 * Declares callback delegate types taking zero to four typed arguments, and the event keys that UI
 * scripts pass to EventCenter when broadcasting or listening.
 */
using UnityEngine;

public delegate void CallBack();
public delegate void CallBack<T>(T arg);
public delegate void CallBack<T, X>(T arg1, X arg2);
public delegate void CallBack<T, X, Y>(T arg1, X arg2, Y arg3);
public delegate void CallBack<T, X, Y, Z>(T arg1, X arg2, Y arg3, Z arg4);
public enum MyEventType {
    UIMainScore,
    UIMainName,

    UIGameUpdateScore,
    UIGameUpdateListScore,
    UIGameBestScore,
    UIGameShowText,
    UIGameShowKill,
    UIGameUIFrist,
    UIGameOver,
    UIEndShow,
    UIModelColor
}
