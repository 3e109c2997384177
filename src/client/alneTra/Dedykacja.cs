/*
 * Pairs a Utwor with a text; the playlist plays the Utwor, and Activate then passes the text to
 * the singleton's dedykator.
 */
namespace alneTra
{
    public class Dedykacja
    {
        private Utwor utwor;
        private string txt = "";

        public Dedykacja(Utwor utwor, string txt)
        {
            this.utwor = utwor;
            this.txt = txt;
        }

        public Utwor GetUtwor()
        {
            return utwor;
        }

        public void Activate()
        {
            MainClass.singelton.dedykator.Activate(txt);
        }
    }
}
