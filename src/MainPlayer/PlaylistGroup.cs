/*
 * Represents one named playlist stored in xml_files/playlists/<name>.xml as item elements with a
 * file attribute. Songs whose file exists in music_files live in zaladowaneUtwory as Utwor
 * objects. Names without a file are kept in zleZaladowaneUtwory with a null value, and AddUtwor
 * keeps each name in at most one of the two. LoadList fills both from disk, LoadGroup then loads
 * the audio of the good songs, and GetRandomUtwor picks among them. SaveList writes only the good
 * names, so missing entries drop out of the file on the next save.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using connector;

namespace alneTra {
  public class PlaylistGroup : IPlaylistGroup, IPlaylistGroupController {
    private Dictionary<string, Utwor> zaladowaneUtwory = new Dictionary<string,Utwor>();
    private Dictionary<string, Utwor> zleZaladowaneUtwory = new Dictionary<string, Utwor>();

    private string name = "";

    /// <summary>
    /// Seeded from the current millisecond, so the seed is between 0 and 999.
    /// </summary>
    private Random rand = new Random(DateTime.Now.Millisecond);

    public PlaylistGroup(string name){
      this.name = name;
    }

    public void LoadGroup(){
      // Iterating a copy lets the dictionary change while songs load; there is a 200 ms pause
      // between songs.
      foreach(KeyValuePair<string, Utwor> k in new List<KeyValuePair<string, Utwor>>(zaladowaneUtwory)){
        k.Value.Load();
        System.Threading.Thread.Sleep(200);
      }
    }

    public Utwor GetRandomUtwor(){
      // Walks the dictionary to a random position; for example, with 3 songs Next(3) gives 0 to 2
      // and the loop returns that entry. With no songs, Next(0) returns 0, the loop never runs,
      // and the method returns null.
      int index = rand.Next(zaladowaneUtwory.Count);
      int j = 0;
      foreach(KeyValuePair<string, Utwor> i in zaladowaneUtwory){
        if(j == index) return i.Value;
        j++;
      }
      return null;
    }

    /// <summary>
    /// Removes the name from both lists and saves immediately, even if the name was in neither.
    /// </summary>
    public void DeleteUtwor(string file){
      LogConsole.WriteLine("Usuwanie: " + file + " z grupy: " + name);
      if(zaladowaneUtwory.ContainsKey(file)) zaladowaneUtwory.Remove(file);
      if(zleZaladowaneUtwory.ContainsKey(file)) zleZaladowaneUtwory.Remove(file);
      SaveList();
    }

    public void AddUtwor(string file){
      Console.WriteLine(file);
      // The file is checked on every add, so a name moves between the two lists when its file
      // appears or disappears.
      if((new FileInfo("music_files/" + file)).Exists){
        if(!zaladowaneUtwory.ContainsKey(file)){
          zaladowaneUtwory.Add(file, new Utwor(file));
        }
        if(zleZaladowaneUtwory.ContainsKey(file)) zleZaladowaneUtwory.Remove(file);
      }else{
        if(!zleZaladowaneUtwory.ContainsKey(file)){
          zleZaladowaneUtwory.Add(file, null);
        }
        if(zaladowaneUtwory.ContainsKey(file)) zaladowaneUtwory.Remove(file);
      }
    }

    public void LoadList(){
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load("xml_files/playlists/" + name + ".xml");
      XmlNode mainNode = doc.DocumentElement;
      foreach(XmlNode n in mainNode){
        XmlNode file = n.Attributes.GetNamedItem("file");
        if(file != null){
          AddUtwor(file.Value);
        }
      }
    }

    /// <summary>
    /// Overwrites the group's file with the current good list, in dictionary enumeration order.
    /// </summary>
    public void SaveList(){
      XmlDocument doc = new XmlDocument();
      XmlNode main = doc.CreateElement("root");
      doc.AppendChild(main);
      foreach(KeyValuePair<string, Utwor> ut in zaladowaneUtwory){
        XmlNode n = doc.CreateElement("item");
        XmlAttribute at = doc.CreateAttribute("file");
        at.Value = ut.Key;
        n.Attributes.Append(at);
        main.AppendChild(n);
      }
      doc.Save("xml_files/playlists/"+name+".xml");
    }

    /// <summary>
    /// Good songs come first, each built by Utwor.toUtworFileInfo; missing ones follow, built only
    /// from the name and an empty string.
    /// </summary>
    public UtworFileInfo[] GetUtworFileInfoList(){
      List<UtworFileInfo> list = new List<UtworFileInfo>();
      foreach(KeyValuePair<string, Utwor> ut in zaladowaneUtwory){
        list.Add(ut.Value.toUtworFileInfo());
      }
      foreach(KeyValuePair<string, Utwor> ut in zleZaladowaneUtwory){
        list.Add(new UtworFileInfo(ut.Key, ""));
      }
      return list.ToArray();
    }

    public string[] GetUtworNameList(){
      List<string> l = new List<string>();
      foreach(KeyValuePair<string, Utwor> k in zaladowaneUtwory){
        l.Add(k.Key);
      }
      return l.ToArray();
    }

    public string GetName(){
      return name;
    }
    /// <summary>
    /// Counts only songs whose files existed when they were added.
    /// </summary>
    public int NumberOfGoodLoadedUtwors(){
      return zaladowaneUtwory.Count;
    }
  }
}
