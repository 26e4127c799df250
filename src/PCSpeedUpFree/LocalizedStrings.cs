using System.Windows;
using System.ComponentModel;

using PCSpeedUpFree.Resources;

namespace PCSpeedUpFree
{
    /// <summary>
    /// Provides access to string resources.
    /// </summary>
    public class LocalizedStrings : INotifyPropertyChanged
    {
        /// <summary>
        /// One static instance is shared by every LocalizedStrings object, so all bindings see the
        /// same resources.
        /// </summary>
        private static StringLangs stringLangs = new StringLangs();
        public StringLangs StringLangs
        {
            get
            {
                return stringLangs;
            }
            // The assigned value is discarded. Setting the property only raises change
            // notification, which makes bindings re-read the strings, e.g. after a culture switch.
            set
            {
                OnPropertyChanged("StringLangs");
            }
        }

        #region INotifyPropertyChanged

        /// <summary>
        /// Raised when a property on this object has a new value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion INotifyPropertyChanged
    }
}
