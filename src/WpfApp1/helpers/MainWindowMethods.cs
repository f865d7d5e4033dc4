using Handlers;
using Setting;
using System.Threading.Tasks;
using System.Windows.Input;
using WpfApp1.models;

namespace WpfApp1.helpers
{
    public class MainWindowMethods
    {
        /// <summary>
        /// Lists the active playlists of every provider, each marked with its provider's Id. The
        /// collection is refilled in place, since the side menu is bound to it.
        /// </summary>
        public void LoadPlaylistProviders(MainViewModel viewModel)
        {
            viewModel.PlaylistData.Clear();
            foreach (Provider provider in AppSettings.Providers)
            {
                foreach (Playlist playlist in provider.OttplayerPlaylists)
                {
                    if (playlist.IsActive)
                    {
                        playlist.ProviderId = provider.Id;
                        viewModel.PlaylistData.Add(playlist);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the saved channel again through the side menu: Left reopens the saved playlist,
        /// group and channel, Return plays it and Escape closes the menu.
        /// </summary>
        public async Task RestorePlayStartup(CenterManagerHotKey manager)
        {
            if (AppSettings.IsRecoverPlayStartup && AppSettings.PlayPlaylist != null && AppSettings.PlayGroup != -1 && AppSettings.PlayChannel != -1)
            {
                await manager.Command(KeyPress(Key.Left));
                await manager.Command(KeyPress(Key.Return));
                await manager.Command(KeyPress(Key.Escape));
            }
        }

        private static KeyEventArgs KeyPress(Key key)
        {
            return new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, key);
        }
    }
}
