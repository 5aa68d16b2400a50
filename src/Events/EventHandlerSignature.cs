using UnityEngine;

namespace Game.Events {
    public delegate void EventHandlerSignature(MonoBehaviour sender, MessageWrapper e);
}
