/*
 * Manages administrator logins and sessions in memory. The constructor reads the admins from
 * xml_files/admins.xml, one child element per admin with login, password and level attributes.
 * LogIn compares the password and, on a match, opens a SessionItem keyed by a random 20-letter id.
 * TestLoggedIn first drops sessions idle for more than an hour and then refreshes the given one,
 * so every checked call keeps a session alive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using connector;


namespace alneTra {
  public class Logowanie {
    public Logowanie(){
      FileInfo fi = new FileInfo("xml_files/admins.xml");
      XmlDocument doc = new XmlDocument();
      doc.XmlResolver = null;
      doc.Load(fi.FullName);
      XmlNode mainNode  = doc.DocumentElement;
      // Elements without a login attribute are skipped; a missing password becomes an empty string
      // and a missing level becomes 0. A repeated login makes Add throw out of the constructor.
      foreach(XmlNode n in mainNode){
        XmlNode login = n.Attributes.GetNamedItem("login");
        if(login != null){
          string log = login.Value;
          XmlNode password = n.Attributes.GetNamedItem("password");
          string pass = "";
          if(password != null){
            pass = password.Value;
          }
          int il = 0;
          XmlNode level = n.Attributes.GetNamedItem("level");
          if(level != null){
            il = MainClass.StrToInt(level.Value);
          }
          UserAdmin ua = new UserAdmin(log, pass, il);
          admins.Add(log, ua);
          LogConsole.WriteLine("Administrator dodany: " + log);
        }
      }
    }

    private SortedDictionary<string, UserAdmin> admins = new SortedDictionary<string,UserAdmin>();
    private SortedDictionary<string, SessionItem> sessions = new SortedDictionary<string,SessionItem>();

    /// <summary>
    /// Returns the new session id, or an empty string for an unknown login or a wrong password, so
    /// callers must treat the empty string as failure.
    /// </summary>
    public string LogIn(string login, string password){
      if(admins.ContainsKey(login)) {
        UserAdmin ua = null;
        admins.TryGetValue(login, out ua);
        if(ua.CheckPassword(password)){
          SessionItem si = new SessionItem(ua);
          // Each successful login adds a new session; earlier sessions of the same admin stay
          // valid.
          sessions.Add(si.GetId(), si);
          return si.GetId();
        }
        return "";
      }
      return "";
    }

    public bool TestLoggedIn(string sessid){
      Clean();
      // Use refreshes the idle timer before the existence test is returned.
      if(sessions.ContainsKey(sessid)) sessions[sessid].Use();
      return (sessions.ContainsKey(sessid));
    }
    /// <summary>
    /// Does not call Clean, so a session past its hour still reports its level until the next
    /// TestLoggedIn; an unknown session gives -1.
    /// </summary>
    public int AdminLevel(string sessid){
      if(sessions.ContainsKey(sessid)){
        SessionItem si = null;
        sessions.TryGetValue(sessid, out si);
        return si.GetLevel();
      }
      return -1;
    }
    
    public void Clean(){
      // Expired keys are collected first because removing entries from a SortedDictionary while
      // enumerating it throws.
      List<string> expired = new List<string>();
      foreach(KeyValuePair<string, SessionItem> si in sessions){
        if(!si.Value.TestActual()) {
          expired.Add(si.Key);
        }
      }
      foreach(string key in expired){
        sessions.Remove(key);
      }
    }

    private class UserAdmin {
      private string login;
      private string password;
      private int level;

      public UserAdmin(string login, string password){
        this.login = login;
        this.password = password;
      }
      public UserAdmin(string login, string password, int level){
        this.login = login;
        this.password = password;
        this.level = level;
      }

      public bool CheckPassword(string s){
        return (s == password);
      }
      public string GetLogin(){
        return login;
      }
      public int GetLevel(){
        return level;
      }
    }

    private class SessionItem {
      private UserAdmin admin;
      private string sessionId;
      private DateTime used;
      public SessionItem(UserAdmin admin){
        this.admin = admin;
        used = DateTime.Now;
        // Each of the 20 random bytes is reduced modulo 26 to a letter from A to Z; for example,
        // byte 200 gives 200 % 26 = 18, which is the letter S.
        byte[] bytes = new byte[20];
        using(RNGCryptoServiceProvider random = new RNGCryptoServiceProvider()){
          random.GetBytes(bytes);
        }
        char[] array = new char[20];
        for(int i=0; i<20; i++){
          array[i] = (char)('A' + bytes[i] % 26);
        }
        sessionId = new string(array);
        LogConsole.WriteLine("Zalogowano \"" + admin.GetLogin() + "\"");
      }
      /// <summary>
      /// Reading the id or the level also counts as activity and resets the idle timer.
      /// </summary>
      public string GetId(){
        used = DateTime.Now;
        return sessionId;
      }
      public int GetLevel(){
        used = DateTime.Now;
        return admin.GetLevel();
      }
      public void Use(){
        used = DateTime.Now;
      }
      public bool TestActual(){
        // A session used at time t stays valid until t plus 60 minutes, inclusive.
        return (DateTime.Now <= used.AddHours(1));
      }
    }
  }
}
