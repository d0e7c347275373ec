/*
 * Lets listeners receive PropertyChanged events from an INotifyPropertyChanged source through
 * WPF's WeakEventManager, so the source holds no strong reference to them. AddListener and
 * RemoveListener pass calls to one shared manager. The base class then calls StartListening and
 * StopListening to attach or detach DeliverEvent, which passes each event on to the registered
 * listeners.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Tools {
    public class NotifyPropertyWeakEventManager : WeakEventManager {
        /// <summary>
        /// Returns the registered manager for this type. On first use it creates one and registers
        /// it, so later calls reuse the same instance.
        /// </summary>
        static NotifyPropertyWeakEventManager CurrentManager {
            get {
                Type managerType = typeof(NotifyPropertyWeakEventManager);
                NotifyPropertyWeakEventManager manager = (NotifyPropertyWeakEventManager)WeakEventManager.GetCurrentManager(managerType);
                if (manager == null) {
                    manager = new NotifyPropertyWeakEventManager();
                    WeakEventManager.SetCurrentManager(managerType, manager);
                }
                return manager;
            }
        }
        public static void AddListener(INotifyPropertyChanged source, IWeakEventListener listener) {
            NotifyPropertyWeakEventManager.CurrentManager.ProtectedAddListener(source, listener);
        }
        public static void RemoveListener(INotifyPropertyChanged source, IWeakEventListener listener) {
            NotifyPropertyWeakEventManager.CurrentManager.ProtectedRemoveListener(source, listener);
        }
        protected override void StartListening(object source) {
            ((INotifyPropertyChanged)source).PropertyChanged += new PropertyChangedEventHandler(DeliverEvent);
        }
        protected override void StopListening(object source) {
            ((INotifyPropertyChanged)source).PropertyChanged -= new PropertyChangedEventHandler(DeliverEvent);
        }
    }
}
