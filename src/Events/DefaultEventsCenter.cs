/*
 * Registers the five gameplay event names with a message slot each, so Register, Broadcast and
 * UnRegister always find these keys.
 */
namespace Game.Events {
	public class DefaultEventsCenter : EventsCenter {

        public static readonly string OnEnemyHit = "OnEnemyHit";
        public static readonly string OnEnemyDie = "OnEnemyDie";
        public static readonly string OnPlayerHit = "OnPlayerHit";
        public static readonly string OnPlayerThrowGrenade = "OnPlayerThrowGrenade";
        public static readonly string OnPlayerDie = "OnPlayerDie";

        public DefaultEventsCenter()
        {
            // Only the handler list of this slot is used; broadcasts pass their own payload
            // objects.
            _eventMessages.Add(OnEnemyHit, new MessageWrapperFloatGameObject());
            _eventMessages.Add(OnEnemyDie, new MessageWrapper());
            _eventMessages.Add(OnPlayerHit, new MessageWrapper());
            _eventMessages.Add(OnPlayerThrowGrenade, new MessageWrapper());
            _eventMessages.Add(OnPlayerDie, new MessageWrapper());
        }
    }
}
