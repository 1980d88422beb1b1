/*
 * Base for bindable models, raising PropertyChanged whenever a property value actually changes.
 * SetProperty stores the value and notifies under the caller's member name. IsWorking also
 * notifies its inverse, IsNotWorking, and ForcePropertyChangedEvent re-notifies every public
 * property at once.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dalvaren.MobileApp.ViewModels {
    public class BaseModel : INotifyPropertyChanged {
        private bool isWorking;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsWorking {
            get { return isWorking; }
            set {
                if (isWorking == value) {
                    return;
                }
                // IsNotWorking is computed from the same field, so it needs its own notification
                // alongside IsWorking's.
                SetProperty(ref isWorking, value);
                OnPropertyChanged("IsNotWorking");
            }
        }

        public bool IsNotWorking {
            get { return !isWorking; }
        }

        /// <summary>
        /// Returns false and stays silent when the values are equal; otherwise it stores the value,
        /// notifies and returns true.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName]string propertyName = null) {
            if (Equals(storage, value)) {
                return false;
            }
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Uses reflection to raise a change for every public property, which refreshes all
        /// bindings.
        /// </summary>
        public void ForcePropertyChangedEvent() {
            foreach (var prop in GetType().GetProperties()) {
                OnPropertyChanged(prop.Name);
            }
        }

        protected void OnPropertyChanged([CallerMemberName]string propertyName = null) {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
