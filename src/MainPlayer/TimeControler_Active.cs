/*
 * Time mode that always permits playback, because TimeOk returns true unconditionally.
 */
namespace alneTra {
  public class TimeControler_Active : ITimeControler {
    public TimeControler_Active(){
    }
    public bool TimeOk() {
      return true;
    }
  }
}
