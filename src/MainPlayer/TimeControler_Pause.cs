/*
 * Time rule that never allows playback.
 */
namespace alneTra {
  public class TimeControler_Pause : ITimeControler {
    public TimeControler_Pause(){
    }
    public bool TimeOk() {
      return false;
    }
  }
}
