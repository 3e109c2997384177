/*
 * Remote interface through which a client talks to the running player, under a session string
 * returned by Login. The tests expect the following results:
 */
namespace connector {
  public interface IConnection {
    void Send(string s);
    string Get();
    bool IsNameUsed(string session, string name);
    bool TransferFile(string session, byte[] bytes, string name);
    bool Ping();
    bool SendDedication(string session, string utwor, string dla, string od, string txt);
    string[] GetLoadedUtwors(string session);
    UtworFileInfo[] GetUtwors(string session);
    bool UsunUtwor(string session, string s);
    /// <summary>
    /// Returns "" for a wrong password or an unknown login.
    /// </summary>
    string Login(string login, string password);
    bool GetPause(string session);
    void SetPause(string session, bool b);
    void SendCommand(string session, string command);
    string GetNowPlayingFileName(string session);
    int GetNowPlayingPercentPosition(string session);
    /// <summary>
    /// Returns 0 when the transfer is accepted, and -1 for a name leading outside the music folder
    /// or a name already being transferred.
    /// </summary>
    int StartTransferingFile(string session, string name, long size);
    int KeepTransferingFile(string session, string name, byte[] bytes, int size);
    /// <summary>
    /// A file whose received bytes fall short of the size given at the start is not kept.
    /// </summary>
    int EndTransferingFile(string session, string name);
    void SetPlaylistGroup(string s);
    string GetPlaylistGroup();
    string[] GetPlaylistGroups();
    bool AddUtworToPlaylistGroup(string session, string group, string name);
    bool DeleteUtworFromPlaylistGroup(string session, string group, string name);
    string[] GetAvailbleToAdd(string session, string group);
    UtworFileInfo[] GetUtwors(string session, string group);
  }
}
