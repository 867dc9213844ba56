using UnityEngine;

using System.Collections.Generic;

/// <summary>
/// Handles all the timers in the game,
/// </summary>
public class TimerSystem : MonoBehaviour
{
    int iter;

    public List<Timer> timers = new List<Timer>();
    	
    #region Methods	
    void Update()
    {
		// Indexing with a live Count check lets timers be added during Update without an
		// enumeration error; removing one during Update can make the next timer be skipped.
		iter = 0;

        while(iter < timers.Count)
        {
            timers[iter].Update();
            iter++;
        }
    }
    #region InteractionMethods
    /// <summary>
    /// Adds a timer to the system.
    /// </summary>
    /// <param name="t">timer to add</param>
    public void AddTimer(Timer t)
    {
        timers.Add(t);
    }

    /// <summary>
    /// Removes a timer from the system.
    /// </summary>
    public void RemoveTimer(Timer t)
    {
        timers.Remove(t);
    }
    #endregion
    #endregion
}
