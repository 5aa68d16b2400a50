/*
 * MessageWrapper has two roles. As a stored slot it holds a multicast delegate of handlers, and as
 * a payload its subclasses carry a float, or a float plus a GameObject, to those handlers.
 */
using UnityEngine;

namespace Game.Events {
    public class MessageWrapper
    {
        private event EventHandlerSignature _event;

        /// <summary>
        /// A handler registered twice counts twice, because each registration adds an entry to the
        /// invocation list.
        /// </summary>
        public int NumberSubscriptions { get { return _event == null ? 0 : _event.GetInvocationList().Length; } }

        public void Register(EventHandlerSignature function)
        {
            _event += function;
        }

        public void UnRegister(EventHandlerSignature function)
        {
            // Removing a handler that was never added leaves the list unchanged.
            _event -= function;
        }

        public void UnRegisterAll()
        {
            _event = null;
        }

        public void Broadcast(MonoBehaviour sender, MessageWrapper message)
        {
            if (_event != null)
            {
                // Handlers run synchronously in the order they were registered.
                _event(sender, message);
            }
        }
    }

    public class MessageWrapperFloat : MessageWrapper
    {
        private float _floatValue;
        public MessageWrapperFloat() { }
        public MessageWrapperFloat(float floatValue)
        {
            _floatValue = floatValue;            
        }

        public float FloatValue { get { return  _floatValue; } }
    }


    public class MessageWrapperFloatGameObject : MessageWrapperFloat
    {
        private GameObject _messageGameObject;

        public MessageWrapperFloatGameObject() { }
        public MessageWrapperFloatGameObject(float floatValue, GameObject messageGameObject): base(floatValue)
        {
            _messageGameObject = messageGameObject;
        }

        public GameObject MessageGameObject { get { return _messageGameObject; } }
    }    
}
