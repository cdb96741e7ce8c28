// Plain stand-in for Unity's UnityEngine.Events, not the real library: only what the game calls.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            _listeners.Add(call);
        }

        public void Invoke()
        {
            // A copy, so a listener may add listeners without breaking the loop.
            foreach (UnityAction call in _listeners.ToArray())
            {
                call();
            }
        }
    }
}
