/*
 * A channel row for binding: setting IsPlay or CurrentProgram raises PropertyChanged with that
 * property's name, so a bound view updates, while Name, Pic, Url and Epg_id raise nothing and
 * their later changes go unsignalled.
 */
using System.ComponentModel;

namespace WpfApp1.models
{
    public class Channel : INotifyPropertyChanged
    {
        public string Name { get; set; }
        public string Pic { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// 0 means the channel has no guide.
        /// </summary>
        public int Epg_id { get; set; }

        private bool _isPlay;
        public bool IsPlay
        {
            get => _isPlay;
            set
            {
                // The event is raised on every set, even when the new value equals the old one.
                _isPlay = value;
                OnPropertyChanged(nameof(IsPlay));
            }
        }

        private string _currentProgram;
        public string CurrentProgram
        {
            get => _currentProgram;
            set
            {
                _currentProgram = value;
                OnPropertyChanged(nameof(CurrentProgram));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
