// Stand-in for the irrKlang sound engine (a sound device, not to be had here).
// A source's PlayLength is the MP3's real length, read with NLayer;
// "playing" runs on the clock, without sound.
using System;
using NLayer;

namespace IrrKlang {
  public class ISoundEngine {
    public float SoundVolume = 1;

    public ISoundSource GetSoundSource(string file, bool preload){
      try{
        using(MpegFile mp3 = new MpegFile(file)){
          return new ISoundSource((uint)mp3.Duration.TotalMilliseconds);
        }
      }catch(Exception){
        return null;
      }
    }

    /// <summary>
    /// Ignores looping and paused start, unlike irrKlang, which honours both.
    /// </summary>
    public ISound Play2D(ISoundSource source, bool playLooped, bool startPaused, bool enableSoundEffects){
      return new ISound(source.PlayLength);
    }
  }

  public class ISoundSource {
    public ISoundSource(uint playLength){
      PlayLength = playLength;
    }
    public uint PlayLength { get; private set; }
  }

  public class ISound {
    private DateTime started = DateTime.Now;
    private bool stopped = false;

    public ISound(uint playLength){
      PlayLength = playLength;
    }
    public uint PlayLength { get; private set; }
    public uint PlayPosition {
      get { return (uint)Math.Min(PlayLength, (DateTime.Now - started).TotalMilliseconds); }
    }
    public bool Finished {
      get { return stopped || PlayPosition >= PlayLength; }
    }
    public void Stop(){
      stopped = true;
    }
  }
}
