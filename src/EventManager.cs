using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named events between the storage and the menus. Triggered from task continuations off the main
/// thread too, so the listeners only queue work for their Update; the lock guards the table.
/// </summary>
public static class EventManager
{
    private static Dictionary<string, UnityAction> listeners = new Dictionary<string, UnityAction>();
    private static System.Object _lock = new System.Object();

    public static void StartListening(string eventName, UnityAction listener)
    {
        lock (_lock)
        {
            UnityAction current;
            listeners.TryGetValue(eventName, out current);
            listeners[eventName] = current + listener;
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        lock (_lock)
        {
            UnityAction current;
            if (listeners.TryGetValue(eventName, out current))
            {
                listeners[eventName] = current - listener;
            }
        }
    }

    public static void TriggerEvent(string eventName)
    {
        UnityAction current;
        lock (_lock)
        {
            listeners.TryGetValue(eventName, out current);
        }
        if (current != null)
        {
            current.Invoke();
        }
    }
}
