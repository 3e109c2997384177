/*
 * Defines the edits a playlist group accepts.
 */
namespace connector {
  public interface IPlaylistGroup {
  }

  public interface IPlaylistGroupController {
    void AddUtwor(string file);
    void DeleteUtwor(string file);
    void SaveList();
  }
}
