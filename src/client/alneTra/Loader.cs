/*
 * Keeps the Playlist handed to its constructor in a private field.
 */
namespace alneTra
{
    public class Loader
    {
        private Playlist playlist;

        public Loader(Playlist p)
        {
            playlist = p;
        }
    }
}
