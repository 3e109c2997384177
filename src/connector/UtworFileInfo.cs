/*
 * Describes one song for a client: its file name, its display name, its music time and whether it
 * is loaded.
 */
using System;

namespace connector {
  /// <summary>
  /// Informacje o utworze przesyłane do klienta.
  /// </summary>
  [Serializable]
  public class UtworFileInfo {
    private string fileName;
    private string name;
    /// <summary>
    /// Stays 0 until SetMusicTime is called.
    /// </summary>
    private int musicTime = 0;
    /// <summary>
    /// Stays false until SetLoaded is called.
    /// </summary>
    private bool loaded = false;

    public UtworFileInfo(string fileName, string name){
      this.fileName = fileName;
      this.name = name;
    }

    public void SetLoaded(bool loaded){
      this.loaded = loaded;
    }
    public void SetMusicTime(int musicTime){
      this.musicTime = musicTime;
    }

    public string GetFileName(){
      return fileName;
    }
    public string GetName(){
      return name;
    }
    public int GetMusicTime(){
      return musicTime;
    }
    public bool IsLoaded(){
      return loaded;
    }
  }
}
