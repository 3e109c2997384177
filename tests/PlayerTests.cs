/*
 * Checks the player and the time rules directly on the program started by the shared Radio
 * fixture. It polls with Radio.Czekaj until the player's thread shows the expected state.
 */
using alneTra;
using Xunit;

namespace tests {
  [Collection("alneTra")]
  public class PlayerTests {
    /// <summary>
    /// Created after the fixture, so the static instance already exists.
    /// </summary>
    private TimeControler time = MainClass.singelton.timeControler;
    private Player player = MainClass.singelton.player;

    [Fact]
    public void StartsAndPlaysSongsOneAfterAnother(){
      // The log shows the program listening on port 3030, the port Radio connects to.
      Assert.Contains("Nasłuchiwanie portu 3030", Radio.Log());
      Assert.True(Radio.Czekaj(() => player.NowPercentPosition() > 50));
      // The position first passes 50% and then drops below it with cisza.mp3 playing, so a new
      // song has started after the last one ended.
      Assert.True(Radio.Czekaj(() => player.NowPercentPosition() < 50 && player.GetNowPlayingFileName() == "cisza.mp3"));
    }

    [Fact]
    public void NextSongWaitsUntilTheModeAllowsIt(){
      // The pause mode stops the current song, and for at least a second no next song starts until
      // "active" is set again.
      time.ChangeTime("pause");
      Assert.True(Radio.Czekaj(() => player.GetNowPlayingFileName() == ""));
      System.Threading.Thread.Sleep(1000);
      Assert.Equal("", player.GetNowPlayingFileName());
      time.ChangeTime("active");
      Assert.True(Radio.Czekaj(() => player.GetNowPlayingFileName() == "cisza.mp3"));
    }

    [Fact]
    public void TimeModes(){
      time.ChangeTime("pause");
      Assert.False(time.TimeOk());
      time.ChangeTime("teraz");
      Assert.True(time.TimeOk());
      time.ChangeTime("nigdy");
      Assert.False(time.TimeOk());
      // An unknown mode name falls back to "pause", which forbids playback.
      time.ChangeTime("nieznany");
      Assert.Equal("pause", time.GetActiveTimeUnit());
      Assert.False(time.TimeOk());
      time.ChangeTime("active");
      Assert.True(time.TimeOk());
    }
  }
}
