/*
 * Builds the whole player once at startup and exposes it through a static instance. The
 * constructor passes one sound engine to songs, the player and the speaker. It loads the
 * configuration through the network connector and chooses the configured playlist group. It then
 * starts the time, song-loading and player loops on background threads before playback begins.
 */
using System.Threading;
using System.Windows.Forms;
using IrrKlang;

namespace alneTra {
  public class MainClass {
    public static MainClass singelton;

    public TimeControler timeControler;
    public Logowanie logowanie;
    public Playlist playlist;
    public Dedykator dedykator;
    public Player player;
    public LanConnector lanConnector;
    public Configuration config;
    public Gadacz gadacz;
    public bool pause = false;

    public static void Main(){
      new MainClass();
      Application.Run();
    }

    public MainClass(){
      // Set first, because the objects built below reach this instance through the static field;
      // Player.Play does.
      singelton = this;
      ISoundEngine sound = new ISoundEngine();
      // Songs get the engine before the playlist is created and loads any of them.
      Utwor.SetEngine(sound);
      player = new Player(sound);
      gadacz = new Gadacz(sound);
      timeControler = new TimeControler();
      lanConnector = new LanConnector();
      config = lanConnector.GetConfig();
      config.Load();
      logowanie = new Logowanie();
      playlist = new Playlist();
      dedykator = new Dedykator(playlist);
      // Groups are prepared before one is chosen by the name from the configuration loaded above.
      playlist.PreparePlaylistGroups();
      playlist.ChoosePlaylistGroup(config.GetPlaylistGroupName());
      StartThread(timeControler.Run);
      StartThread(playlist.KeepLoadingUtwors);
      StartThread(player.Run);
      // Runs after the three loops have started, so the player loop is already polling when the
      // first song begins.
      playlist.StartPlaying();
    }

    private static void StartThread(ThreadStart ts){
      Thread t = new Thread(ts);
      // Background threads do not keep the process alive once the message loop ends.
      t.IsBackground = true;
      t.Start();
    }

    /// <summary>
    /// Returns 0 when the text is null, is not a number or does not fit in an int, because TryParse
    /// then fails.
    /// </summary>
    public static int StrToInt(string s){
      int i;
      if(int.TryParse(s, out i)) return i;
      return 0;
    }

    public void Restart(){
      // Disconnects before restarting.
      lanConnector.Disconnect();
      Application.Restart();
    }
  }
}
