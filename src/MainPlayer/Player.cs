/*
 * Plays one song at a time and reports its start and end through callbacks. Play starts a sound
 * and registers Stop with the time controller, so playback can be stopped when the allowed time
 * ends. A polling loop on its own thread notices when the sound has finished, either naturally or
 * after Stop, and then calls onEnd. One lock on the instance guards the current sound between
 * these threads.
 */
using IrrKlang;

namespace alneTra {
  /// <summary>
  /// Odtwarza utwory; woła onStart, gdy utwór się zaczyna, i onEnd, gdy się skończy lub zostanie zatrzymany.
  /// </summary>
  public class Player {
    public static Player singelton;
    public delegate void FunctionDelegate();
    private FunctionDelegate onStart, onEnd;

    private ISoundEngine sound;
    private ISound nowPlaying;
    private string nowPlayingFileName = "";

    public Player(ISoundEngine sound){
      singelton = this;
      this.sound = sound;
    }

    public void SetOnStart(FunctionDelegate fd){
      onStart = fd;
    }
    public void SetOnEnd(FunctionDelegate fd){
      onEnd = fd;
    }

    public void Play(Utwor u){
      lock(this){
        nowPlaying = sound.Play2D(u.GetSource(), false, false, false);
        nowPlayingFileName = u.getTitle();
      }
      // Each new song replaces the stop event, so leaving the allowed time stops whatever is
      // playing now.
      MainClass.singelton.timeControler.SetTimeStopEvent(new TimeControler.TimeStartEvent(this.Stop));
      if(onStart != null) onStart();
    }

    public void Stop(){
      lock(this){
        // Only marks the sound as stopped; Run then sees it as finished, clears it and calls
        // onEnd.
        if(nowPlaying != null) nowPlaying.Stop();
      }
    }

    public void Run(){
      while(true){
        // Checks every 200 ms, so the end of a song is noticed up to 200 ms late.
        System.Threading.Thread.Sleep(200);
        lock(this){
          if(nowPlaying == null || !nowPlaying.Finished) continue;
          nowPlaying = null;
          nowPlayingFileName = "";
        }
        // Called after the lock is released.
        if(onEnd != null) onEnd();
      }
    }

    public string GetNowPlayingFileName(){
      // Read without the lock; it is "" while nothing is playing.
      return nowPlayingFileName;
    }
    public int NowPercentPosition(){
      lock(this){
        // A length of 0 returns 0 instead of dividing by zero.
        if(nowPlaying == null || nowPlaying.PlayLength == 0) return 0;
        // The 100L makes the product a long, so large positions cannot overflow; for example,
        // 45000 of 180000 ms gives 4500000 / 180000 = 25.
        return (int)(100L * nowPlaying.PlayPosition / nowPlaying.PlayLength);
      }
    }
  }
}
