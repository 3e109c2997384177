/*
 * Writes log lines to logs/log.txt, each prefixed with a local "yyyy.MM.dd HH:mm:ss" timestamp and
 * a tab. It can also echo the bare text to the console, and it wraps Console.Beep.
 */
using System;
using System.Text;
using System.IO;

namespace alneTra
{
    public class LogConsole
    {
        public LogConsole()
        {
            
        }

        public static void WriteLine(string s, bool toConsole)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"));
            sb.Append('\t');
            sb.Append(s);
            // The console gets only the text, without the timestamp that goes to the file.
            if (toConsole)
                Console.WriteLine(s);
            // The file is opened in append mode on each call, so the logs directory must already
            // exist or the StreamWriter constructor throws.
            StreamWriter sw = new StreamWriter("logs/log.txt", true);
            sw.WriteLine(sb.ToString());
            sw.Close();
        }

        public static void Beep()
        {
        }

        public static void Beep(int frequency, int duration)
        {
            Console.Beep(frequency, duration);
        }

        public static void WriteLine(string s)
        {
            WriteLine(s, true);
        }
    }
}
