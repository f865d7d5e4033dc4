/*
 * Settings of an on-screen widget such as the clock, stored through Newtonsoft.Json: IsActive and
 * Position raise PropertyChanged on each set, title raises nothing, and is_active is ignored by
 * the serializer, so the flag is written and read only as IsActive.
 */
using Newtonsoft.Json;
using System.ComponentModel;
using WpfApp1.models.Enums;

namespace WpfApp1.models
{
    public class Widget : INotifyPropertyChanged
    {
        /// <summary>
        /// A plain property, so a change made after binding is not signalled.
        /// </summary>
        public string title { get; set; }

        private bool _isActive;
        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                OnPropertyChanged(nameof(IsActive));
            }
        }
        /// <summary>
        /// The same value as IsActive, under the name the settings' initializers use.
        /// </summary>
        [JsonIgnore]
        public bool is_active { get => IsActive; set => IsActive = value; }

        private WidgetPosition _position;
        public WidgetPosition Position
        {
            get => _position;
            set
            {
                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
