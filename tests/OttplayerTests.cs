using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using OttplayerServer;
using ProviderIPTV;
using Xunit;

public sealed class StandInFixture : IDisposable
{
    private readonly Server server = new Server(Path.Combine(AppContext.BaseDirectory, "data.json"));

    public StandInFixture()
    {
        // Binding to port 0 lets the system pick a free port; the probe is stopped so the server
        // can take that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        server.Start(port);
        Environment.SetEnvironmentVariable("OTTPLAYER_ENDPOINT", $"http://127.0.0.1:{port}/api/v1.0/");
    }

    public void Dispose() => server.Stop();
}

public class OttplayerTests : IClassFixture<StandInFixture>
{
    private readonly Ottplayer ottplayer = new Ottplayer();

    /// <summary>
    /// Asking for the fixture is what makes xUnit start the server; the instance itself is not
    /// used.
    /// </summary>
    public OttplayerTests(StandInFixture standIn) { }

    [Fact]
    public async Task AddingAnAccountWithANewDeviceListsItsPlaylists()
    {
        Ottplayer.ResponseLogin session = await ottplayer.Login("demo", "demo123", "");
        Assert.Null(session.Error);

        Ottplayer.Devices devices = await ottplayer.GetDevices(session.Result);
        Assert.Equal(new[] { "demo-box", "demo-pc", "demo-phone" }, devices.Result.Select(d => d.Key).OrderBy(k => k));

        Ottplayer.NewDevice device = await ottplayer.AddDevices(session.Result, "Test device");
        Ottplayer.ResponseLogin token = await ottplayer.Login("demo", "demo123", device.Result);
        Assert.Null(token.Error);

        Ottplayer.ResponsePlaylists playlists = await ottplayer.GetPlaylists(token.Result);
        Assert.Equal(new long[] { 101, 102, 103 }, playlists.Result.Select(p => p.Id).OrderBy(id => id));
        Assert.Contains(playlists.Result, p => p.Source.StartsWith("portal"));
    }

    [Fact]
    public async Task WrongCredentialsDevicesAndTokensAreRefused()
    {
        Assert.NotNull((await ottplayer.Login("demo", "wrong", "")).Error);
        // A device of another account.
        Assert.NotNull((await ottplayer.Login("demo", "demo123", "family-pc")).Error);
        Assert.NotNull((await ottplayer.GetPlaylists("no-such-token")).Error);
    }

    [Fact]
    public async Task LoadingAPlaylistGivesChannelsInItsGroupsWithTheProgrammeOnAir()
    {
        string token = (await ottplayer.Login("demo", "demo123", "demo-pc")).Result;
        Ottplayer.Groups groups = await ottplayer.GetGroups(token);
        Ottplayer.Channels channels = await ottplayer.GetChannels(token, 101);
        Assert.NotEmpty(channels.Result);
        Assert.All(channels.Result, ch => Assert.Contains(groups.Result, g => g.Id == ch.Group_id));

        List<string> epgIds = channels.Result.Where(ch => ch.Epg_id != 0).Select(ch => ch.Epg_id.ToString()).ToList();
        Ottplayer.Epg epg = await ottplayer.GetEpg(epgIds, 1, 1);
        Ottplayer.EpgItem onAir = Assert.Single(epg.Result, ep => ep.Id == 12
            && DateTime.Parse(ep.Start) < DateTime.UtcNow && DateTime.Parse(ep.Stop) > DateTime.UtcNow);
        Assert.False(string.IsNullOrEmpty(onAir.Title));
    }
}
