using System.Collections.Generic;
using UnityEngine;

public class Schedule : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}

    /// <summary>
    /// Static list shared by every Schedule instance; each Schedule in a scene ticks all registered
    /// items.
    /// </summary>
    static List<ScheduleItemBase> list = new List<ScheduleItemBase>();
    public static void Register(ScheduleItemBase item)
    {
        if (item == null) return;
        list.Add(item);
    }

    public static void UnRegister(ScheduleItemBase item)
    {
        if (item == null) return;
        list.Remove(item);
    }

	// Update is called once per frame
	void Update () {
		foreach (var item in list)
        {
            item.Update(Time.deltaTime);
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
    /// A finaliser only runs after garbage collection, and the static list keeps the item
    /// reachable, so this never runs while the item is listed.
    /// </summary>
    ~ScheduleItemBase()
    {
        Schedule.UnRegister(this);
    }

    public virtual void Update(float dt)
    {

    }
}
