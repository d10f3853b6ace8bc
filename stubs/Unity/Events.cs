// Stand-in for the Unity engine (UnityEngine.Events): UnityAction and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// Only runtime listeners (AddListener) exist; they are not serialized, so a copied object
    /// starts without them, as in Unity.
    /// </summary>
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized] private List<UnityAction> _listeners;

        private List<UnityAction> Listeners
        {
            get
            {
                if (_listeners == null)
                {
                    _listeners = new List<UnityAction>();
                }
                return _listeners;
            }
        }

        public void AddListener(UnityAction call)
        {
            Listeners.Add(call);
        }

        public void Invoke()
        {
            // A listener may add or remove listeners while the event runs.
            foreach (UnityAction call in Listeners.ToArray())
            {
                call();
            }
        }
    }
}
