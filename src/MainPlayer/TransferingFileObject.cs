/*
 * Tracks chunked file uploads into music_files in a static list shared by all callers. Create
 * refuses a name that any session is already receiving. The constructor opens the file for writing
 * only if it does not exist and the name has no directory part, and throws otherwise.
 * KeepTransfering appends chunks and counts bytes; EndTransfering closes the stream, drops the
 * entry and keeps the file only if the count equals the announced size.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace alneTra {
  /// <summary>
  /// Klasa obiektu przesyłaniego plików.
  /// </summary>
  public class TransferingFileObject {
    private static List<TransferingFileObject> transfers = new List<TransferingFileObject>();

    private TransferingFileObject(string session, string name, long size){
      this.sessid = session;
      this.name = name;
      this.size = size;
      file = new FileInfo("music_files/" + name);
      Console.WriteLine("Odbieranie: "+name+" o rozmiarze: " + size + " od"+session);
      if(!file.Exists && Path.GetFileName(name) == name){
        stream = file.OpenWrite();
      }else{
        throw new Exception("File in use");
      }
    }

    private string sessid;
    private string name;
    private long size;
    private long transfered;
    private FileInfo file;
    private FileStream stream;
    
    private DateTime lastChange = DateTime.Now;
    private void NewDate() {
      lastChange = DateTime.Now;
    }

    public int KeepTransfering(byte[] buffer, int size){
      stream.Write(buffer, 0, size);
      // Counts the bytes actually written so that EndTransfering can compare the total with the
      // announced size.
      transfered += size;
      NewDate();
      return 0;
    }
    /// <summary>
    /// Returns the byte count on success; otherwise it deletes the file and returns the negated
    /// count, so 900 of 1000 bytes gives -900.
    /// </summary>
    public long EndTransfering(){
      stream.Close();
      transfers.Remove(this);
      if(transfered == size){
        Console.WriteLine("Wyslano");
        return transfered;
      }else{
        Console.WriteLine("Blad wysylania pliku");
        file.Delete();
        return -transfered;
      }
    }

    public static TransferingFileObject Find(string sessid, string name){
      foreach(TransferingFileObject t in transfers) {
        if(t.sessid == sessid && t.name == name){
          return t;
        }
      }
      return null;
    }
    public static TransferingFileObject Create(string session, string name, long size){
      foreach(TransferingFileObject t in transfers) {
        if(t.name == name) {
          return null;
        }
      }
      TransferingFileObject tfo = new TransferingFileObject(session, name, size);
      transfers.Add(tfo);
      return tfo;
    }
  }
}
