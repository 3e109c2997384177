/*
 * Wraps one song file in music_files around an IrrKlang sound source, taken from a static engine
 * that SetEngine must set before any song loads. The one-argument constructor defers loading until
 * Load or GetSource fetches the source, which happens once. The two-argument constructor loads at
 * once and also keeps a display name.
 */
using System;
using System.IO;
using connector;
using IrrKlang;

namespace alneTra {
  public class Utwor {
    public static void SetEngine(ISoundEngine sound){
      // W tym momencie chcmy, aby dźwięk był ten sam, więc ustawiamy tutaj silnik;
      Utwor.sound = sound;
    }
    private static ISoundEngine sound;
    private ISoundSource source;
    private string utwor = "";
    private string name = "";

    private bool loaded = false;

    public Utwor(string utwor){
      Console.WriteLine("tworzenie: " + utwor);
      this.utwor = utwor;
    }
    public void Load(){
      if(!loaded){
        Console.WriteLine("Loaded: "+utwor);
        // Only the first call fetches the source; later calls keep the same one.
        source = sound.GetSoundSource("music_files/" + utwor, true);
        loaded = true;
      }
    }

    public Utwor(string utwor, string name){
      Console.WriteLine("tworzenie");
      Console.WriteLine((new FileInfo("music_files/" + utwor)).FullName);
      source = sound.GetSoundSource("music_files/" + utwor, true);
      Console.WriteLine(source.PlayLength);
      this.utwor = utwor;
      this.name = name;
    }
    public UtworFileInfo toUtworFileInfo(){
      UtworFileInfo ufi = new UtworFileInfo(utwor, name);
      ufi.SetLoaded(true);
      // A song that was never loaded reports no play time but is still marked as loaded.
      if(source != null) ufi.SetMusicTime((int)source.PlayLength);
      return ufi;
    }
    public int GetTime(){
      // Unlike GetSource, this does not call Load, so it needs the source to be loaded already.
      return (int)source.PlayLength;
    }

    public string getTitle(){
      return utwor;
    }
    public ISoundSource GetSource() {
      Load();
      return source;
    }
  }
}
