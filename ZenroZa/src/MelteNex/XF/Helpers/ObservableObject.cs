/*
 * Provides property-change notification for view models. SetProperty stores a new value only when
 * the default equality comparer says it differs, then raises PropertyChanged through
 * NotifyPropertyChanged and OnPropertyChanged. The event's add and remove accessors update the
 * backing delegate with a lock-free compare-and-swap loop.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

namespace MelteNex.XF.Helpers
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing delegate for PropertyChanged; each subscribe or unsubscribe replaces it with a
        /// new combined delegate.
        /// </summary>
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler previous;
                PropertyChangedEventHandler current = propertyChanged;
                // CompareExchange returns the value it found in the field. The loop retries until
                // that value equals the one read, which means no other thread changed the field in
                // between and the combined delegate was stored.
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Combine(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                } while (previous != current);
            }
            remove
            {
                PropertyChangedEventHandler previous;
                PropertyChangedEventHandler current = propertyChanged;
                do
                {
                    previous = current;
                    PropertyChangedEventHandler combined = (PropertyChangedEventHandler) Delegate.Remove(previous, value);
                    current = Interlocked.CompareExchange(ref propertyChanged, combined, previous);
                } while (previous != current);
            }
        }

        /// <summary>
        /// When called from a setter with no argument, CallerMemberName supplies the calling
        /// property's name.
        /// </summary>
        protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Copying the field to a local keeps a concurrent unsubscribe from setting it to null
            // between the check and the call.
            var handler = propertyChanged;
            if (handler == null)
                return;

            handler(this, e);
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Setting 5 over 5 returns false and raises no event; true tells the caller the field
            // changed and listeners were notified.
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;

            storage = value;
            NotifyPropertyChanged(propertyName);

            return true;
        }
    }
}
