/*
 * Shared change-notification base for models and view models: SetProperty updates a backing field
 * and raises PropertyChanged only when the value differs, and IsWorking also signals its derived
 * IsNotWorking.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dalvaren.AppCommon.Model
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool isWorking;

        public bool IsWorking
        {
            get { return isWorking; }
            set
            {
                SetProperty(ref isWorking, value);
                // Raised on every set, even when SetProperty found no change, since IsNotWorking
                // has no field of its own.
                OnPropertyChanged("IsNotWorking");
            }
        }

        public bool IsNotWorking
        {
            get { return !isWorking; }
        }

        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Object.Equals handles null on either side, so setting null over null raises nothing.
            if (Object.Equals(storage, value))
                return false;

            storage = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        public void ForcePropertyChangedEvent()
        {
            foreach (var propertyInfo in GetType().GetProperties())
            {
                OnPropertyChanged(propertyInfo.Name);
            }
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
