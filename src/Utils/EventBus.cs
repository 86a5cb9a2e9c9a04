/*
 * Wraps UniRx's default MessageBroker, so every caller shares one global channel keyed by event
 * type.
 */
using UniRx;

namespace Utils
{
    public static class EventBus
    {
        public static void Publish<T>(T e)
        {
            MessageBroker.Default.Publish(e);
        }

        public static IObservable<T> OnEvent<T>()
        {
            return MessageBroker.Default.Receive<T>();
        }
    }
}
