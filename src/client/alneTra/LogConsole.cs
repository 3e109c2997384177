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

        public static void WriteLine(string s, bool b)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss"));
            sb.Append('\t');
            sb.Append(s);
            if (b)
                Console.WriteLine(s);
            StreamWriter sr = new StreamWriter("logs/log.txt", true);
            sr.WriteLine(sb.ToString());
            sr.Close();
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
