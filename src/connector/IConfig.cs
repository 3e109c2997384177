/*
 * Lets a client read and change the player's mode and playlist group.
 */
namespace connector {
  public interface IConfig {
    void Load();
    void Save();
    void NoSave();
    string[] GetTrybyString();
    string GetTrybString();
    void SetTrybString(string tryb);
    void SetPlaylistGroupName(string s);
    string GetPlaylistGroupName();
  }
}
