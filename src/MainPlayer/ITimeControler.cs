/*
 * Answers whether music may be played at the current moment.
 */
namespace alneTra {
  public interface ITimeControler {
    bool TimeOk();
  }
}
