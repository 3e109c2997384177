/*
 * Checks the network interface end to end against the one running program in the shared Radio
 * fixture. It covers logins, file uploads whole and in chunks, dedications, song lists, playlist
 * groups, pause, playback progress and configuration. Effects that come from the player's threads
 * are awaited with Radio.Czekaj.
 */
using System;
using System.IO;
using alneTra;
using connector;
using Xunit;

namespace tests {
  /// <summary>
  /// Every class in this collection shares one program, so a test that changes the mode or the
  /// group puts it back: Configuration ends in "active" and PlaylistGroups in "all".
  /// </summary>
  [Collection("alneTra")]
  public class LanTests {
    private IConnection conn;
    private IConfig config;
    private string session;

    public LanTests(Radio radio){
      conn = radio.conn;
      config = radio.config;
      session = radio.session;
    }

    [Fact]
    public void PingAndMessage(){
      Assert.True(conn.Ping());
      conn.Send("wiadomosc");
      Assert.Equal("wiadomosc", conn.Get());
    }

    [Fact]
    public void LoginAndBadSessions(){
      // The fixture's admin login gave a 20-character session, while a wrong password and an
      // unknown login both give "".
      Assert.Equal(20, session.Length);
      Assert.Equal("", conn.Login("admin", "zle"));
      Assert.Equal("", conn.Login("nieznany", "admin"));
      // An unknown session gets null or false, and no file is written for it.
      Assert.Null(conn.GetLoadedUtwors("zla sesja"));
      Assert.False(conn.TransferFile("zla sesja", new byte[] { 1 }, "zla.mp3"));
      Assert.False(File.Exists("music_files/zla.mp3"));
    }

    [Fact]
    public void TransferFile(){
      byte[] bytes = { 1, 2, 3 };
      // The name is free before the upload and taken after it.
      Assert.False(conn.IsNameUsed(session, "nowy.mp3"));
      Assert.True(conn.TransferFile(session, bytes, "nowy.mp3"));
      Assert.Equal(bytes, File.ReadAllBytes("music_files/nowy.mp3"));
      Assert.True(conn.IsNameUsed(session, "nowy.mp3"));
      // A second upload under a taken name is refused, and the first file's bytes are kept.
      Assert.False(conn.TransferFile(session, new byte[] { 4 }, "nowy.mp3"));
      Assert.Equal(bytes, File.ReadAllBytes("music_files/nowy.mp3"));
      // A name that climbs out of music_files is refused by both the whole and the chunked upload,
      // and nothing appears in the working folder.
      Assert.False(conn.TransferFile(session, bytes, "../poza.mp3"));
      Assert.Equal(-1, conn.StartTransferingFile(session, "../poza.mp3", 3));
      Assert.False(File.Exists("poza.mp3"));
    }

    [Fact]
    public void TransferInChunks(){
      Assert.Equal(0, conn.StartTransferingFile(session, "kawalki.mp3", 5));
      // Only the number of bytes given is written: 1, 2, 3 are taken from the first array and 9 is
      // dropped, then 4, 5 follow, which makes the declared 5.
      conn.KeepTransferingFile(session, "kawalki.mp3", new byte[] { 1, 2, 3, 9 }, 3);
      conn.KeepTransferingFile(session, "kawalki.mp3", new byte[] { 4, 5 }, 2);
      conn.EndTransferingFile(session, "kawalki.mp3");
      Assert.Equal(new byte[] { 1, 2, 3, 4, 5 }, File.ReadAllBytes("music_files/kawalki.mp3"));

      conn.StartTransferingFile(session, "urwany.mp3", 5);
      conn.KeepTransferingFile(session, "urwany.mp3", new byte[] { 1, 2 }, 2);
      // Only 2 of the declared 5 bytes arrived, so the file is not kept.
      conn.EndTransferingFile(session, "urwany.mp3");
      Assert.False(File.Exists("music_files/urwany.mp3"));

      Assert.Equal(0, conn.StartTransferingFile(session, "urwany.mp3", 2));
      // A second start for a name already in transfer is refused with -1, and the first transfer
      // continues.
      Assert.Equal(-1, conn.StartTransferingFile(session, "urwany.mp3", 2));
      conn.KeepTransferingFile(session, "urwany.mp3", new byte[] { 1, 2 }, 2);
      conn.EndTransferingFile(session, "urwany.mp3");
      Assert.Equal(new byte[] { 1, 2 }, File.ReadAllBytes("music_files/urwany.mp3"));
    }

    [Fact]
    public void DedicatedSongPlaysNextAndItsTextIsSpoken(){
      // A dedication for a file that does not exist is refused.
      Assert.False(conn.SendDedication(session, "brak.mp3", "3b", "2a", "Brak"));
      Assert.True(conn.SendDedication(session, "druga.mp3", "3b", "2a", "Dla klasy 3b"));
      // The dedicated song becomes the one playing, and its text shows up in the log as spoken.
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == "druga.mp3"));
      Assert.True(Radio.Czekaj(() => Radio.Log().Contains("Gadam; tekst: Dla klasy 3b")));
    }

    [Fact]
    public void ListSongs(){
      // Waits until the first song reports a music time above 2000, which happens only once it has
      // been loaded.
      Assert.True(Radio.Czekaj(() => conn.GetUtwors(session)[0].GetMusicTime() > 2000));
      UtworFileInfo utwor = conn.GetUtwors(session, "all")[0];
      Assert.Equal("cisza.mp3", utwor.GetFileName());
      Assert.True(utwor.IsLoaded());
      Assert.Equal(new[] { "cisza.mp3" }, conn.GetLoadedUtwors(session));
      // Lists files that are not yet in the group, so cisza.mp3, already in "all", is left out.
      string[] doDodania = conn.GetAvailbleToAdd(session, "all");
      Assert.Contains("druga.mp3", doDodania);
      Assert.DoesNotContain("cisza.mp3", doDodania);
    }

    [Fact]
    public void PlaylistGroups(){
      // Sorted, because the order of the returned groups is not checked.
      Assert.Equal(new[] { "all", "druga", "pusta" }, Sorted(conn.GetPlaylistGroups()));
      Assert.True(conn.AddUtworToPlaylistGroup(session, "all", "druga.mp3"));
      Assert.Contains("druga.mp3", File.ReadAllText("xml_files/playlists/all.xml"));
      Assert.True(conn.DeleteUtworFromPlaylistGroup(session, "all", "druga.mp3"));
      Assert.DoesNotContain("druga.mp3", File.ReadAllText("xml_files/playlists/all.xml"));
      // Adding to a group that does not exist fails.
      Assert.False(conn.AddUtworToPlaylistGroup(session, "brak", "druga.mp3"));
      conn.AddUtworToPlaylistGroup(session, "all", "druga.mp3");
      // Deleting the song file also removes it from the group's XML file.
      Assert.True(conn.UsunUtwor(session, "druga.mp3"));
      Assert.DoesNotContain("druga.mp3", File.ReadAllText("xml_files/playlists/all.xml"));

      // Switching the group changes the next song: "druga" plays druga.mp3 and the empty "pusta"
      // plays nothing.
      conn.SetPlaylistGroup("druga");
      Assert.Equal("druga", conn.GetPlaylistGroup());
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == "druga.mp3"));
      conn.SetPlaylistGroup("pusta");
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == ""));
      conn.SetPlaylistGroup("all");
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == "cisza.mp3"));
    }

    [Fact]
    public void Pause(){
      // Pause stops the current song and no next song starts, while unpausing starts one again.
      conn.SetPause(session, true);
      Assert.True(conn.GetPause(session));
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == ""));
      conn.SetPause(session, false);
      Assert.False(conn.GetPause(session));
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) != ""));
    }

    [Fact]
    public void NowPlaying(){
      // A song near its start, under 30%, later passes 70%, so the position grows while it plays.
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingFileName(session) == "cisza.mp3" && conn.GetNowPlayingPercentPosition(session) < 30));
      Assert.True(Radio.Czekaj(() => conn.GetNowPlayingPercentPosition(session) > 70));
    }

    [Fact]
    public void Configuration(){
      Assert.Equal(new[] { "duza_przerwa", "nigdy", "teraz", "wszystkiePrzerwy" }, Sorted(config.GetTrybyString()));
      // Save applies the mode to the time controller and also writes it to config.xml.
      config.SetTrybString("nigdy");
      config.Save();
      Assert.Equal("nigdy", MainClass.singelton.timeControler.GetActiveTimeUnit());
      Assert.Contains("nigdy", File.ReadAllText("xml_files/config.xml"));
      config.SetPlaylistGroupName("druga");
      Assert.Equal("druga", config.GetPlaylistGroupName());
      Assert.Contains("druga", File.ReadAllText("xml_files/config.xml"));
      config.SetPlaylistGroupName("all");
      // A group name that leaves the playlists folder is ignored, and the group stays "all".
      config.SetPlaylistGroupName("../playlists/druga");
      Assert.Equal("all", config.GetPlaylistGroupName());
      config.SetTrybString("active");
      config.Save();
      Assert.Equal("active", config.GetTrybString());

      // After NoSave, Save neither writes nor applies the new mode, so "active" remains in the
      // file and in the controller.
      config.NoSave();
      config.SetTrybString("pause");
      config.Save();
      Assert.Contains("active", File.ReadAllText("xml_files/config.xml"));
      Assert.Equal("active", MainClass.singelton.timeControler.GetActiveTimeUnit());
    }

    /// <summary>
    /// Sorts the given array in place and returns that same array.
    /// </summary>
    private static string[] Sorted(string[] a){
      Array.Sort(a);
      return a;
    }
  }
}
