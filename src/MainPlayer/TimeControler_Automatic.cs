/*
 * Loads a list of time windows from an XML file and allows playback only while the current time of
 * day falls inside one of them.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace alneTra {
  /// <summary>
  /// Pozwala grać w czasie przerw wczytanych z pliku: &lt;root&gt;&lt;item start="11:30" stop="11:50" /&gt;&lt;/root&gt;
  /// </summary>
  public class TimeControler_Automatic : ITimeControler {
    private List<TimeSpan> starts = new List<TimeSpan>();
    private List<TimeSpan> stops = new List<TimeSpan>();

    public TimeControler_Automatic(string xmlFile){
      XmlDocument doc = new XmlDocument();
      // Keeps the XML loader from fetching any external resources.
      doc.XmlResolver = null;
      doc.Load(xmlFile);
      XmlNode mainNode = doc.DocumentElement;
      foreach(XmlNode n in mainNode){
        // Each start is added together with its stop, so both lists stay the same length and index
        // i pairs them; a missing attribute or a bad time throws.
        starts.Add(TimeSpan.Parse(n.Attributes.GetNamedItem("start").Value));
        stops.Add(TimeSpan.Parse(n.Attributes.GetNamedItem("stop").Value));
      }
    }

    public bool TimeOk() {
      TimeSpan now = DateTime.Now.TimeOfDay;
      for(int i=0; i<starts.Count; i++){
        // Each window is half-open: playback is allowed at its start but not at its stop.
        if(starts[i] <= now && now < stops[i]) return true;
      }
      return false;
    }
  }
}
