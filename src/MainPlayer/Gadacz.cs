/*
 * Speaks text through SAPI on a background delegate call. It lowers the shared sound engine's
 * volume to 0.4 while speech runs and restores it to 1 afterwards.
 */
using System;
using sapi2;
using IrrKlang;

namespace alneTra {
  public class Gadacz {
    public Gadacz(ISoundEngine sound){
      this.sound = sound;
    }
    private ISoundEngine sound;
    private SpVoice voice = new SpVoiceClass();
    private delegate void ZacznijGadac(string s);
    public void Gadaj(string tekst){
      ZacznijGadac zg = new ZacznijGadac(this.Gadaj2);
      // BeginInvoke runs Gadaj2 on a thread-pool thread, so the caller returns at once.
      zg.BeginInvoke(tekst, null, null);
    }
    private SpObjectToken chosenVoice;
    public void Gadaj2(string tekst){
      if(tekst.Length > 0){
        SpVoice objSynthVoice = new SpVoiceClass();
        // Picks the last installed voice whose token id contains the given substring; if none
        // matches, the default voice stays selected.
        foreach(SpObjectToken token in objSynthVoice.GetVoices("", "")){
          if(token.Id.Contains("Ivona")){
            objSynthVoice.Voice = token;
            chosenVoice = token;
          }
        }
        sound.SoundVolume = 0.4F;
        Console.WriteLine("Zaczynam gadac");
        LogConsole.WriteLine("Gadam; tekst: " + tekst);
        // Speak with default flags blocks this worker thread until speech ends, which keeps the
        // volume lowered for the whole utterance.
        objSynthVoice.Speak(tekst, SpeechVoiceSpeakFlags.SVSFDefault);
        Console.WriteLine("Koniec gadania");
        sound.SoundVolume = 1;
      }
    }
  }
}
