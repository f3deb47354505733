/*
 * Keeps a lazily created shared instance that maps each MNotificationIndex to a list of observers.
 * Registering adds an observer at most once per index, and unregistering removes it from every
 * index. Posting calls HandleNotification on each observer registered for that index, in the order
 * they registered.
 */
using System.Collections.Generic;

namespace OBDEZA
{
    // The game's observer bus: managers and views register for MNotificationIndex messages and are told
    // through IMNotificationObserver.HandleNotification when someone posts one.
    public class MNotificationController
    {
        private static MNotificationController _instance;
        private readonly Dictionary<MNotificationIndex, List<IMNotificationObserver>> observers = new Dictionary<MNotificationIndex, List<IMNotificationObserver>>();

        public static MNotificationController Instance()
        {
            if (_instance == null) _instance = new MNotificationController();
            return _instance;
        }

        public void RegisterObserver(IMNotificationObserver observer, MNotificationIndex notificationID)
        {
            List<IMNotificationObserver> list;
            // The first registration for an index creates that index's list.
            if (!observers.TryGetValue(notificationID, out list)) observers[notificationID] = list = new List<IMNotificationObserver>();
            // Duplicates are skipped, so registering twice still yields one call per post.
            if (!list.Contains(observer)) list.Add(observer);
        }

        public void UnregisterObserver(IMNotificationObserver observer)
        {
            // Removes the observer from all indexes; lists left empty stay in the dictionary.
            foreach (List<IMNotificationObserver> list in observers.Values) list.Remove(observer);
        }

        public void PostNotification(MNotificationIndex notificationID, object sender = null, object userInfo = null)
        {
            List<IMNotificationObserver> list;
            // Posting an index that has never been registered does nothing.
            if (!observers.TryGetValue(notificationID, out list)) return;
            // Iterates over a snapshot, so an observer that registers or unregisters during
            // HandleNotification does not change the list being enumerated.
            foreach (IMNotificationObserver observer in list.ToArray()) observer.HandleNotification(notificationID, sender, userInfo);
        }
    }
}
