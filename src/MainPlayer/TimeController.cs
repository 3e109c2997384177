/*
 * Decides by polling whether playback may run now, and fires one-shot start and stop callbacks.
 * The constructor lists the .xml files in xml_files/time as the available mode names. ChangeTime
 * selects a mode: "active" and "pause" are built in, any listed name loads a
 * TimeControler_Automatic from its file, and an unknown name falls back to "pause". Run loops
 * every 200 ms and asks the active mode through TimeOk, which is false whenever MainClass's pause
 * flag is set; each callback must be re-armed with its setter after it fires.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace alneTra {
  /// <summary>
  /// Klasa zajmuje się tylko wysyłaniem informacji, czy w aktualnej chwili można robić przerwę
  /// </summary>
  public class TimeControler {
    public void Run(){
      while(true){
        // Run never returns, so it has to run on its own thread.
        System.Threading.Thread.Sleep(200);
        if(TimeOk()){
          ActivateTimeStartEvent();
        }else{
          ActivateTimeStopEvent();
        }
      }
    }
    
    public delegate void TimeStartEvent();
    private TimeStartEvent onReady, onStop;
    public void SetTimeStartEvent(TimeStartEvent tse){
      onReady = tse;
    }
    /// <summary>
    /// The handler is cleared before it is called, so it fires once per registration and may
    /// register itself again from inside the call.
    /// </summary>
    private void ActivateTimeStartEvent(){
      if(onReady == null) return;
      TimeStartEvent tse = onReady;
      onReady = null;
      tse();
    }

    public void SetTimeStopEvent(TimeStartEvent tse){
      onStop = tse;
    }
    /// <summary>
    /// Here the handler is cleared after the call, so a handler that registers itself again from
    /// inside the call is wiped out.
    /// </summary>
    private void ActivateTimeStopEvent(){
      if(onStop == null) return;
      onStop();
      onStop = null;
    }
    

    private string[] availble;
    public string[] GetAvailbleTimeUnits(){
      return availble;
    }

    private Dictionary<string, ITimeControler> timeControlers = new Dictionary<string,ITimeControler>();
    
    private string activeTimeControler = "";
    public string GetActiveTimeUnit(){
      return activeTimeControler;
    }
    public void SetActiveTimeUnit(string s){
      ChangeTime(s);
    }
    
    /// <summary>
    /// Swallows the exception for a key that is already present, so the first controller built for
    /// a name stays cached and later ones are discarded.
    /// </summary>
    private void Add(string key, ITimeControler value){
      try{
        timeControlers.Add(key, value);
      }catch(Exception){}
    }

    public TimeControler() {
      List<string> l = new List<string>();
      DirectoryInfo d = new DirectoryInfo("xml_files/time");
      foreach(FileInfo fi in d.GetFiles()){
        if(fi.Extension == ".xml"){
          // Strips the four-character ".xml" extension; for example, "x.xml" becomes "x".
          l.Add(fi.Name.Substring(0, fi.Name.Length - 4));
        }
      }
      availble = l.ToArray();
    }
    
    /// <summary>
    /// Returns false for an unknown name, which leaves the mode set to "pause".
    /// </summary>
    public bool ChangeTime(string s){
      activeTimeControler = s;
      ITimeControler itc;
      return TryLoadTimeControler(out itc);
    }
    
    private bool TryLoadTimeControler(out ITimeControler itc){
      if(activeTimeControler == "active"){
        itc = new TimeControler_Active();
        Add("active", itc);
      }else if(activeTimeControler == "pause"){
        itc = new TimeControler_Pause();
        Add("pause", itc);
      }else{
        bool test = false;
        for(int i=0; i<availble.Length; i++) {
          if(activeTimeControler == availble[i]){
            test = true;
            break;
          }
        }
        if(test){
          itc = new TimeControler_Automatic("xml_files/time/" + activeTimeControler + ".xml");
          Add(activeTimeControler, itc);
          return true;
        }
        LogConsole.WriteLine("Nie można rozpoznać czasu: "+activeTimeControler);
        activeTimeControler = "pause";
        itc = null;
        return false;
      }
      return true;
    }

    /// <summary>
    /// Uses the cached controller for the active mode; otherwise it tries to build one, and as a
    /// last resort returns a fresh TimeControler_Pause without caching it.
    /// </summary>
    private ITimeControler GetITimeControler(){
      ITimeControler itc;
      if(timeControlers.TryGetValue(activeTimeControler, out itc)){
        return itc;
      }else{
        if(TryLoadTimeControler(out itc)){
          return itc;
        }else{
          return new TimeControler_Pause();
        }
      }
    }
    
    public bool TimeOk(){
      if(MainClass.singelton.pause) return false;
      return GetITimeControler().TimeOk();
    }
  }
}
