// Stand-in for sapi2, Windows' speech (SAPI through COM), not to be had here:
// no voices are installed, and Speak writes the text it would say to standard output.
using System;

namespace sapi2 {
  public enum SpeechVoiceSpeakFlags {
    SVSFDefault = 0
  }

  public interface SpObjectToken {
    string Id { get; }
  }

  public interface SpVoice {
    SpObjectToken[] GetVoices(string requiredAttributes, string optionalAttributes);
    SpObjectToken Voice { get; set; }
    void Speak(string text, SpeechVoiceSpeakFlags flags);
  }

  public class SpVoiceClass : SpVoice {
    public SpObjectToken[] GetVoices(string requiredAttributes, string optionalAttributes){
      // Always empty; real SAPI lists installed voices.
      return new SpObjectToken[0];
    }
    public SpObjectToken Voice { get; set; }
    public void Speak(string text, SpeechVoiceSpeakFlags flags){
      Console.WriteLine(text);
    }
  }
}
