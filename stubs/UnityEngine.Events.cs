// Stand-in for Unity's UnityEngine.Events: the event a Button raises.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events;

public delegate void UnityAction();

public class UnityEvent
{
    readonly List<UnityAction> listeners = new List<UnityAction>();

    public void AddListener(UnityAction call)
    {
        listeners.Add(call);
    }

    public void RemoveAllListeners()
    {
        listeners.Clear();
    }

    public void Invoke()
    {
        listeners.ToList().ForEach(l => l());
    }
}
