using System;
using System.Collections.Generic;
using UnityEngine;

public class Schedule : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Static list shared by every Schedule instance; each Schedule in a scene ticks all registered
    /// items. It holds them weakly, so an item no longer used is collected; its finaliser, on
    /// another thread, unregisters it, hence the lock.
    /// </summary>
    static List<WeakReference<ScheduleItemBase>> list = new List<WeakReference<ScheduleItemBase>>();
    public static void Register(ScheduleItemBase item)
    {
        if (item == null) return;
        lock (list) list.Add(new WeakReference<ScheduleItemBase>(item));
    }

    public static void UnRegister(ScheduleItemBase item)
    {
        if (item == null) return;
        lock (list) list.RemoveAll(w => !w.TryGetTarget(out var t) || t == item);
    }

	// Update is called once per frame
	void Update () {
        lock (list)
		foreach (var w in list)
        {
            if (w.TryGetTarget(out var item)) item.Update(Time.deltaTime);
        }
	}
}

public class ScheduleItemBase
{
    public ScheduleItemBase()
    {
        Schedule.Register(this);
    }

    /// <summary>
    /// Runs once the item is no longer used, as the list holds it only weakly.
    /// </summary>
    ~ScheduleItemBase()
    {
        Schedule.UnRegister(this);
    }

    public virtual void Update(float dt)
    {

    }
}
