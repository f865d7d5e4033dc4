using Newtonsoft.Json;
using System.Collections.ObjectModel;
using WpfApp1.helpers;
using WpfApp1.models.Enums;

namespace WpfApp1.models
{
    /// <summary>
    /// An account of a playlist service. The credentials are stored encrypted; the *Decrypt
    /// properties give and take the plain values and are never serialized.
    /// </summary>
    public class Provider
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public SourceType Type { get; set; }
        public ObservableCollection<Playlist> OttplayerPlaylists { get; set; } = new ObservableCollection<Playlist>();

        public string Login { get; set; }
        public string Password { get; set; }
        public string DeviceId { get; set; }
        public string DeviceToken { get; set; }

        [JsonIgnore]
        public string LoginDecrypt { get => SettingsCrypto.Decrypt(Login); set => Login = SettingsCrypto.Encrypt(value); }
        [JsonIgnore]
        public string PasswordDecrypt { get => SettingsCrypto.Decrypt(Password); set => Password = SettingsCrypto.Encrypt(value); }
        [JsonIgnore]
        public string DeviceIdDecrypt { get => SettingsCrypto.Decrypt(DeviceId); set => DeviceId = SettingsCrypto.Encrypt(value); }
        [JsonIgnore]
        public string DeviceTokenDecrypt { get => SettingsCrypto.Decrypt(DeviceToken); set => DeviceToken = SettingsCrypto.Encrypt(value); }
    }
}
