/*
 * Keeps a list of objects to notify when the player finishes an action; Spires join and leave it
 * as things enter and leave their triggers.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObserverPattern : Singleton<ObserverPattern>
{
    private List<IObserver> actionObservers;

    void Start()
    {
        actionObservers = new List<IObserver>();
    }

    public void AddActionObserver(IObserver observer)
    {
        // Duplicates are allowed, and Remove drops only the first match.
        actionObservers.Add(observer);
    }
    public void RemoveActionObserver(IObserver observer)
    {
        actionObservers.Remove(observer);
    }
    public void NotifyActionObservers()
    {
        foreach(IObserver o in actionObservers)
        {
            o.Notify();
        }
    }
}
public interface IObserver
{
    void Notify();
}
