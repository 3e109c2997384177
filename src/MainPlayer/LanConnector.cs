/*
 * Publishes the player over .NET Remoting on an HTTP channel on port 3030, exposing two singleton
 * services: Connection at "conn" and Configuration at "config". Most Connection calls first check
 * the session id with the shared login manager, then forward to the playlist, the dedication
 * queue, the player or MainClass state. Files arrive either whole through TransferFile or in
 * chunks through the Start, Keep and EndTransferingFile sequence, which is backed by
 * TransferingFileObject. Disconnect unregisters the channel; the quit command calls it before
 * exiting.
 */
using System;
using System.IO;
using connector;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels;

namespace alneTra {
  public class LanConnector {
    public LanConnector() {
      int port = 3030;
      channel = new HttpChannel(port);
      ChannelServices.RegisterChannel(channel);
      LogConsole.WriteLine("Nasłuchiwanie portu "+port);
      Type type_conn = typeof(Connection);
      RemotingConfiguration.RegisterWellKnownServiceType(type_conn, "conn", WellKnownObjectMode.Singleton);
      // Activator.GetObject returns a proxy for the URL rather than a local object; the
      // server-side singleton is created when the first call goes through it.
      conn = (Connection)Activator.GetObject(type_conn, "http://localhost:" + port + "/conn");
      Type type_config = typeof(Configuration);
      RemotingConfiguration.RegisterWellKnownServiceType(type_config, "config", WellKnownObjectMode.Singleton);
      // GetConfig hands out this proxy, so local code reaches the same Configuration singleton
      // that remote clients use.
      config = (Configuration)Activator.GetObject(type_config, "http://localhost:" + port + "/config");
    }

    public Configuration GetConfig(){
      return config;
    }

    public void Disconnect(){
      ChannelServices.UnregisterChannel(channel);
    }

    private Connection conn;
    private Configuration config;
    private HttpChannel channel;
    
    public class Connection : MarshalByRefObject, IConnection {
      /// <summary>
      /// Points to the most recently constructed instance.
      /// </summary>
      public static Connection singleton;
      public Connection() {
        singleton = this;
      }

      private string message = "a";

      /// <summary>
      /// Send and Get share one string slot: each sent message replaces the previous one, starting
      /// from "a".
      /// </summary>
      public void Send(string s){
        Console.WriteLine(s);
        message = s;
      }
      public string Get(){
        return message;
      }

      /// <summary>
      /// Reports whether music_files already holds a file with that name, letting a client choose a
      /// free name before uploading.
      /// </summary>
      public bool IsNameUsed(string session, string name){
        FileInfo fi = new FileInfo("music_files/" + name);
        return fi.Exists;
      }
      
      /// <summary>
      /// Writes the whole byte array as a new file in music_files. It requires a logged-in session,
      /// a name with no directory part and no existing file. A name still loaded in the playlist is
      /// refused; otherwise any leftover playlist entry for that name is removed first.
      /// </summary>
      public bool TransferFile(string session, byte[] bytes, string name){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        LogConsole.WriteLine("Odbieranie pliku \""+name+"\"; Length(b)="+bytes.Length);
        FileInfo fi = new FileInfo("music_files/"+name);
        if(!fi.Exists && Path.GetFileName(name) == name){
          if(MainClass.singelton.playlist.IsLoaded(name)){
            return false;
          }else{
            MainClass.singelton.playlist.DeleteUtwor(name);
          }
          Stream stream = fi.OpenWrite();
          foreach(byte bj in bytes){
            stream.WriteByte(bj);
          }
          // The logged stream length after writing can be compared with the received byte count
          // logged above.
          LogConsole.WriteLine("Przeslano plik \""+name+"\"; Length(s)="+stream.Length);
          stream.Close();
          return true;
        }
        return false;
      }

      public bool Ping(){
        return true;
      }

      /// <summary>
      /// Returns false both for a bad session and for a song file that does not exist.
      /// </summary>
      public bool SendDedication(string session, string utwor, string dla, string od, string txt){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        return MainClass.singelton.dedykator.Dodaj(utwor, dla, od, txt);
      }

      public string[] GetLoadedUtwors(string session){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return null;
        return MainClass.singelton.playlist.GetLoadedUtworsAsStringArray();
      }

      public UtworFileInfo[] GetUtwors(string session){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return null;
        return MainClass.singelton.playlist.GetUtworFileInfoList();
      }

      public bool UsunUtwor(string session, string s){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        return MainClass.singelton.playlist.DeleteUtwor(s);
      }

      public string Login(string login, string password){
        return MainClass.singelton.logowanie.LogIn(login, password);
      }

      public bool GetPause(string session){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        return MainClass.singelton.pause;
      }
      public void SetPause(string session, bool b){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return;
        MainClass.singelton.pause = b;
      }
      public void SendCommand(string session, string command){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return;
        // Unknown commands are ignored; restart waits one second before calling Restart, and quit
        // unregisters the channel before asking Windows Forms to exit.
        if(command == "restart"){
          Console.WriteLine("resetowanie");
          System.Threading.Thread.Sleep(1000);
          MainClass.singelton.Restart();
        }
        if(command == "quit"){
          MainClass.singelton.lanConnector.Disconnect();
          System.Windows.Forms.Application.Exit();
        }
      }

      /// <summary>
      /// This method and the next read the player singleton directly.
      /// </summary>
      public string GetNowPlayingFileName(string session){
        return Player.singelton.GetNowPlayingFileName();
      }
      public int GetNowPlayingPercentPosition(string session){
        return Player.singelton.NowPercentPosition();
      }
      /// <summary>
      /// Begins a chunked upload. Returns -1 if another transfer with that name is open, or if the
      /// constructor throws because the file exists or the name has a directory part; otherwise
      /// returns 0.
      /// </summary>
      public int StartTransferingFile(string session, string name, long size){
        try{
          if(TransferingFileObject.Create(session, name, size) == null) return -1;
        }catch(Exception){
          return -1;
        }
        return 0;
      }
      /// <summary>
      /// Must follow StartTransferingFile with the same session and name; appends the first size
      /// bytes of the chunk to that open transfer.
      /// </summary>
      public int KeepTransferingFile(string session, string name, byte[] bytes, int size){
        TransferingFileObject tfo = TransferingFileObject.Find(session, name);
        tfo.KeepTransfering(bytes, size);
        return 0;
      }
      /// <summary>
      /// Closes the transfer and drops it from the open list. If the byte count differs from the
      /// announced size, the file is deleted, yet this method still returns 0.
      /// </summary>
      public int EndTransferingFile(string session, string name){
        TransferingFileObject tfo = TransferingFileObject.Find(session, name);
        tfo.EndTransfering();
        return 0;
      }

      public void SetPlaylistGroup(string s){
        MainClass.singelton.playlist.ChoosePlaylistGroup(s);
      }
      public string GetPlaylistGroup() {
        return MainClass.singelton.playlist.GetGrupName();
      }
      public string[] GetPlaylistGroups(){
        return MainClass.singelton.playlist.GetGrupsNames();
      }
      /// <summary>
      /// Adds the song to the named group and saves that group's list at once; returns false for a
      /// bad session or an unknown group. A PlaylistGroup keeps a name whose file is missing in its
      /// separate missing list, and SaveList does not write it.
      /// </summary>
      public bool AddUtworToPlaylistGroup(string session, string group, string name){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        IPlaylistGroupController ipgc = MainClass.singelton.playlist.GetPlaylistGroupController(group);
        if(ipgc != null){
          ipgc.AddUtwor(name);
          ipgc.SaveList();
          return true;
        }
        return false;
      }
      public bool DeleteUtworFromPlaylistGroup(string session, string group, string name){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return false;
        IPlaylistGroupController ipgc = MainClass.singelton.playlist.GetPlaylistGroupController(group);
        if(ipgc != null){
          ipgc.DeleteUtwor(name);
          ipgc.SaveList();
          return true;
        }
        return false;
      }
      public string[] GetAvailbleToAdd(string session, string group){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)){
          Console.WriteLine("Error");
          return null;
        }
        return MainClass.singelton.playlist.GetAvailbleToAdd(group);
      }
      /// <summary>
      /// Overload of GetUtwors that limits the listing to one group.
      /// </summary>
      public UtworFileInfo[] GetUtwors(string session, string group){
        if(!MainClass.singelton.logowanie.TestLoggedIn(session)) return null;
        return MainClass.singelton.playlist.GetUtworFileInfoList(group);
      }
    }
  }
}
