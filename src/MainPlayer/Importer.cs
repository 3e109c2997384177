/*
 * Declares an empty class with only a parameterless constructor.
 */
using connector;

namespace alneTra {
  public class Importer {
    public Importer() {
    }
  }
}
