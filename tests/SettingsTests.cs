/*
 * Checks that AppSettings survives a save and load through settings.json, and that stored values
 * are encrypted the same way each time. The first test saves a full set of values, overwrites them
 * in memory, loads them back and compares; the second checks the encrypted Playlist and Provider
 * properties directly. The first test changes the static AppSettings and an environment variable,
 * both shared by the whole process.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using Setting;
using WpfApp1.models;
using WpfApp1.models.Enums;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SettingsSurviveARestart()
    {
        string appData = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(appData);
        // A fresh folder, named by a new Guid, holds only what this Save writes, and the search
        // below looks through all its subfolders.
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", appData);

        var provider = new Provider { Id = "p1", Name = "Living room PC", Type = SourceType.Ottplayer, LoginDecrypt = "demo", PasswordDecrypt = "demo123", DeviceIdDecrypt = "demo-pc", DeviceTokenDecrypt = "token-1" };
        provider.OttplayerPlaylists.Add(new Playlist { IdDecrypt = 101, Title = "Main TV", Type = PlaylistType.OttplayerTv, IsActive = true });
        AppSettings.Providers = new ObservableCollection<Provider> { provider };
        AppSettings.PlayPlaylist = provider.OttplayerPlaylists[0].Id;
        AppSettings.PlayGroup = 1;
        AppSettings.PlayChannel = 2;
        AppSettings.IsRecoverPlayStartup = true;
        AppSettings.ClockWidget = new Widget { IsActive = true, Position = WidgetPosition.BottomLeft };
        AppSettings.Save();

        string json = File.ReadAllText(Directory.GetFiles(appData, "settings.json", SearchOption.AllDirectories)[0]);
        // The password is stored encrypted, so its plain text must not appear.
        Assert.DoesNotContain("demo123", json);

        // Values different from the saved ones, so each assertion below passes only if Load read
        // that value back.
        AppSettings.Providers = new ObservableCollection<Provider>();
        AppSettings.PlayPlaylist = null;
        AppSettings.PlayGroup = -1;
        AppSettings.PlayChannel = -1;
        AppSettings.IsRecoverPlayStartup = false;
        AppSettings.ClockWidget = new Widget();
        AppSettings.Load();

        Provider loaded = Assert.Single(AppSettings.Providers);
        Assert.Equal(("demo", "demo123", "demo-pc", "token-1"), (loaded.LoginDecrypt, loaded.PasswordDecrypt, loaded.DeviceIdDecrypt, loaded.DeviceTokenDecrypt));
        Playlist playlist = Assert.Single(loaded.OttplayerPlaylists);
        Assert.True(playlist.IsActive);
        Assert.Equal(101, playlist.IdDecrypt);
        // The saved PlayPlaylist matches the reloaded Id because the fixed key and IV turn 101
        // into the same text every time.
        Assert.Equal((playlist.Id, 1, 2), (AppSettings.PlayPlaylist, AppSettings.PlayGroup, AppSettings.PlayChannel));
        Assert.True(AppSettings.IsRecoverPlayStartup);
        Assert.True(AppSettings.ClockWidget.IsActive);
        Assert.Equal(WidgetPosition.BottomLeft, AppSettings.ClockWidget.Position);
    }

    [Fact]
    public void StoredValuesAreStableAndMissingOnesReadEmpty()
    {
        // The settings window rebuilds playlists from the server: the saved PlayPlaylist must still match.
        Assert.Equal(new Playlist { IdDecrypt = 101 }.Id, new Playlist { IdDecrypt = 101 }.Id);
        Assert.NotEqual(new Playlist { IdDecrypt = 101 }.Id, new Playlist { IdDecrypt = 102 }.Id);
        // A provider with no device token yet signs in again.
        Assert.Equal("", new Provider().DeviceTokenDecrypt);
    }
}
