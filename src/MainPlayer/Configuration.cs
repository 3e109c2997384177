/*
 * Holds the player's saved settings, the active time mode string and the playlist group name, and
 * reads and writes them as child elements of the root in xml_files/config.xml. Load first takes
 * the list of valid modes from the shared time controller, then hands it the stored mode and keeps
 * whatever mode the controller reports back. The setters only accept values the code recognises.
 * Save writes the file and then tells the time controller to switch to the current mode, unless
 * NoSave was called first. Deriving from MarshalByRefObject lets LanConnector publish it over
 * remoting.
 */
using System;
using System.IO;
using System.Xml;
using connector;

namespace alneTra {
  public class Configuration : MarshalByRefObject, IConfig {
    /// <summary>
    /// Set once by NoSave and never cleared; after that, Save does nothing at all, including the
    /// time controller switch.
    /// </summary>
    private bool dontSave = false;

    /// <summary>
    /// Default list of accepted modes, replaced by the time controller's list when Load runs.
    /// </summary>
    public string[] dostepneTrybyString = new string[]{"duza_przerwa", "wszystkiePrzerwy" };
    public string trybString = "duza_przerwa";

    private string playlistGroupName = "all";

    public Configuration(){
    }

    public void Load(){
      // Replaces the default list with the mode names the time controller found on disk, so
      // GetTrybyString and SetTrybString reflect those files.
      dostepneTrybyString = MainClass.singelton.timeControler.GetAvailbleTimeUnits();
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load("xml_files/config.xml");
      XmlNode mainNode = doc.DocumentElement;
      foreach(XmlNode n in mainNode.ChildNodes){
        if(n.Name == "playlistGroupName"){
          playlistGroupName = n.InnerText;
        }else if(n.Name == "aktywnyTrybString"){
          // The controller falls back to "pause" for a name it cannot recognise, so the field is
          // read back from it rather than copied from the file.
          MainClass.singelton.timeControler.SetActiveTimeUnit(n.InnerText);
          trybString = MainClass.singelton.timeControler.GetActiveTimeUnit();
        }
      }
    }

    public void Save(){
      if(dontSave) return;
      XmlDocument doc = new XmlDocument();
      XmlNode main = doc.AppendChild(doc.CreateElement("root"));

      // Element names match the ones Load looks for, so a saved file loads back the same way; Load
      // ignores any other child.
      XmlNode n = doc.CreateElement("aktywnyTrybString");
      n.InnerText = trybString;
      main.AppendChild(n);

      n = doc.CreateElement("playlistGroupName");
      n.InnerText = playlistGroupName;
      main.AppendChild(n);
      
      doc.Save("xml_files/config.xml");

      LogConsole.WriteLine("Zmieniono konfiguracje");
      // Applying the mode after writing means a mode set through SetTrybString only takes effect
      // when Save runs.
      MainClass.singelton.timeControler.ChangeTime(trybString);
    }
    public void NoSave(){
      dontSave = true;
    }

    public string[] GetTrybyString(){
      return dostepneTrybyString;
    }
    public string GetTrybString(){
      return trybString;
    }
    /// <summary>
    /// Accepts "active" and "pause" as built-in modes plus any name in the current list; any other
    /// value leaves the mode unchanged without error.
    /// </summary>
    public void SetTrybString(string tryb){
      if(tryb == "active"){
        trybString = tryb;
        return;
      }
      if(tryb == "pause"){
        trybString = tryb;
        return;
      }
      foreach(string s in dostepneTrybyString){
        if(s == tryb){
          trybString = tryb;
          return;
        }
      }
    }

    public void SetPlaylistGroupName(string s){
      // The name is kept only if its playlist file exists and it has no directory part, so "../x"
      // is refused; Save runs in both cases.
      FileInfo fi = new FileInfo("xml_files/playlists/" + s + ".xml");
      if(fi.Exists && Path.GetFileName(s) == s){
        playlistGroupName = s;
      }
      Save();
    }
    public string GetPlaylistGroupName(){
      return playlistGroupName;
    }
  }
}
