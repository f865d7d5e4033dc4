using Newtonsoft.Json;
using WpfApp1.helpers;
using WpfApp1.models.Enums;

namespace WpfApp1.models
{
    public class Playlist
    {
        /// <summary>
        /// The server's playlist id, stored encrypted; the same id always gives the same text, so
        /// AppSettings.PlayPlaylist still finds it after the playlists are rebuilt.
        /// </summary>
        public string Id { get; set; }
        [JsonIgnore]
        public long IdDecrypt
        {
            get => long.TryParse(SettingsCrypto.Decrypt(Id), out long id) ? id : 0;
            set => Id = SettingsCrypto.Encrypt(value.ToString());
        }
        public string Name { get; set; }
        public string Title { get; set; }
        public string Source { get; set; }
        public bool HaveArchive { get; set; }
        public PlaylistType Type { get; set; }
        /// <summary>
        /// Checked in the settings window: only active playlists are listed in the side menu.
        /// </summary>
        public bool IsActive { get; set; }
        /// <summary>
        /// Set when the side menu lists the playlist, so its groups load through this provider.
        /// </summary>
        public string ProviderId { get; set; }
        [JsonIgnore]
        public bool SetGroupLoad { get; set; }
    }
}
