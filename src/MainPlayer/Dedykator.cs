/*
 * Keeps a first-in, first-out queue of dedicated songs. Dodaj checks that the file exists under
 * music_files, loads it as a Utwor and enqueues it with its description, and GetDedication hands
 * the dedications out one at a time. Activate passes text to the shared speech object.
 */
using System.Collections.Generic;
using System.IO;

namespace alneTra {
  public class Dedykator {
    private Queue<Dedykacja> zadedykowaneUtwory;
    
    public Dedykator(Playlist playlist){
      zadedykowaneUtwory = new Queue<Dedykacja>();
    }

    public bool Dodaj(string utwor, string dla, string od, string opis){
      // Returns false without logging when the file is absent, so the remote caller learns that
      // the dedication was not queued.
      FileInfo file = new FileInfo("music_files/" + utwor);
      if(file.Exists){
        Dedykacja ded = new Dedykacja(ToUtwor(utwor), opis);
        zadedykowaneUtwory.Enqueue(ded);
        LogConsole.WriteLine("Zadedykowano: \"" + utwor + "\" od: \"" + od + "\" dla: \"" + dla + "\" Opis: \"" + opis + "\"");
        return true;
      }else{
        return false;
      }
    }

    private Utwor ToUtwor(string s){
      Utwor nuta = new Utwor(s);
      nuta.Load();
      return nuta;
    }

    public Dedykacja GetDedication(){
      // Returns null on an empty queue, so callers can poll it repeatedly.
      if(zadedykowaneUtwory.Count == 0) return null;
      return zadedykowaneUtwory.Dequeue();
    }

    public void Activate(string s){
      MainClass.singelton.gadacz.Gadaj(s);
    }
  }
}
