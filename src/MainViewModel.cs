/*
 * Binding source for the main window, holding three observable collections for channels, groups
 * and playlists. It also holds an icon image and a clock text, both of which raise
 * PropertyChanged, and a clock widget read straight from the static application settings.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using WpfApp1.models;

public class MainViewModel : INotifyPropertyChanged
{
    ObservableCollection<Channel> _channelListData = new ObservableCollection<Channel>();
    /// <summary>
    /// Assigning a new collection raises no PropertyChanged, so bound views keep the old instance;
    /// in-place adds and removes notify through the collection itself.
    /// </summary>
    public ObservableCollection<Channel> ChannelListData { get => _channelListData; set => _channelListData = value; }


    ObservableCollection<Group> _groupListData = new ObservableCollection<Group>();
    public ObservableCollection<Group> GroupListData { get => _groupListData; set => _groupListData = value; }

    ObservableCollection<Playlist> _playlistData = new ObservableCollection<Playlist>();
    public ObservableCollection<Playlist> PlaylistData { get => _playlistData; set => _playlistData = value; }

    private ImageSource _iconPath;
    public ImageSource IconPath
    {
        get => _iconPath;
        set
        {
            _iconPath = value;
            OnPropertyChanged(nameof(IconPath));
        }
    }
    /// <summary>
    /// Reads Setting.AppSettings.ClockWidget on every get and never notifies, so replacing it in
    /// settings is not pushed to bindings.
    /// </summary>
    public Widget ClockWidget => Setting.AppSettings.ClockWidget;
private string _currentTime;
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    public string CurrentTime
    {
        get => _currentTime;
        set
        {
            // Notifies only on a real change, so setting the same time string twice raises one
            // event.
            if (_currentTime != value)
            {
                _currentTime = value;
                OnPropertyChanged(nameof(CurrentTime));
            }
        }
    }


}
