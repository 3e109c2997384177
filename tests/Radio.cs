/*
 * Provides the single running program and the client connection shared by all tests in the
 * "alneTra" collection. The constructor copies the data folders and rewrites XML files for known
 * modes and groups. It then starts the program in that folder and logs in through remoting
 * proxies. Czekaj and Log let tests wait for effects that the program's threads produce later.
 */
using System;
using System.IO;
using System.Threading;
using alneTra;
using connector;
using Xunit;

namespace tests {
  /// <summary>
  /// Starts the program once (as Main does, without the window loop) in a fresh copy of its working folder
  /// (xml files beginning with a declaration),
  /// mode "active", with a second group "druga" and an empty one "pusta", and connects to it as a client does.
  /// </summary>
  public class Radio {
    public IConnection conn;
    public IConfig config;
    public string session;
    private const string Deklaracja = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n";

    public Radio(){
      string from = AppDomain.CurrentDomain.BaseDirectory;
      // A new folder for each run, so files left by earlier runs cannot affect the tests.
      string dir = Path.Combine(Path.GetTempPath(), "alneTra-" + Guid.NewGuid());
      foreach(string f in Directory.GetFiles(from, "*", SearchOption.AllDirectories)){
        // Copies only files under paths containing "_files", and keeps their relative folders.
        if(!f.Contains("_files")) continue;
        string target = Path.Combine(dir, f.Substring(from.Length).TrimStart(Path.DirectorySeparatorChar));
        Directory.CreateDirectory(Path.GetDirectoryName(target));
        File.Copy(f, target);
      }
      Directory.CreateDirectory(Path.Combine(dir, "logs"));
      // The program and the tests use relative paths, so this must happen before the program
      // starts.
      Directory.SetCurrentDirectory(dir);
      File.WriteAllText("xml_files/admins.xml", Deklaracja + File.ReadAllText("xml_files/admins.xml"));
      File.WriteAllText("xml_files/config.xml", Deklaracja + "<root><aktywnyTrybString>active</aktywnyTrybString><playlistGroupName>all</playlistGroupName></root>");
      File.WriteAllText("xml_files/time/teraz.xml", Deklaracja + "<root><item start=\"0:00\" stop=\"23:59:59.9999999\" /></root>");
      // Writes a window that excludes the current hour: before noon it is 13:00 to 14:00,
      // otherwise 1:00 to 2:00, so "nigdy" forbids playback.
      File.WriteAllText("xml_files/time/nigdy.xml", DateTime.Now.Hour < 12
        ? "<root><item start=\"13:00\" stop=\"14:00\" /></root>" : "<root><item start=\"1:00\" stop=\"2:00\" /></root>");
      File.WriteAllText("xml_files/playlists/druga.xml", Deklaracja + "<root><item file=\"druga.mp3\" /></root>");
      // This file and nigdy.xml are written without the declaration.
      File.WriteAllText("xml_files/playlists/pusta.xml", "<root />");
      File.Copy("music_files/cisza.mp3", "music_files/druga.mp3");

      // Runs the same constructor as Main, with no message loop, so the server is up before the
      // proxies below are used.
      new MainClass();
      conn = (IConnection)Activator.GetObject(typeof(IConnection), "http://localhost:3030/conn");
      config = (IConfig)Activator.GetObject(typeof(IConfig), "http://localhost:3030/config");
      session = conn.Login("admin", "admin");
    }

    public static bool Czekaj(Func<bool> warunek){
      // Tries up to 50 times with 200 ms sleeps, about 10 s, then returns one final check.
      for(int i = 0; i < 50 && !warunek(); i++) Thread.Sleep(200);
      return warunek();
    }

    public static string Log(){
      // Opened with FileShare.ReadWrite, so the log can be read while it is still open for
      // writing.
      using(StreamReader r = new StreamReader(new FileStream("logs/log.txt", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))){
        return r.ReadToEnd();
      }
    }
  }

  /// <summary>
  /// xUnit builds one Radio for all classes in this collection and runs those classes one after
  /// another.
  /// </summary>
  [CollectionDefinition("alneTra")]
  public class RadioCollection : ICollectionFixture<Radio> {
  }
}
