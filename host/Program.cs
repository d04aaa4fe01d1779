using System;
using System.Text;

namespace ProgLinkHost
{
    /// <summary>
    /// host.exe [SCENE]: loads SCENE ("Title" by default), then reads one command a line from
    /// standard input (see Host.Do) until quit or the end of input.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Console.OutputEncoding = new UTF8Encoding(false);
            Console.InputEncoding = new UTF8Encoding(false);
            Host.Start(args.Length > 0 ? args[0] : "Title");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (!Host.Do(line)) break;
            }
            Host.Quit();
            return 0;
        }
    }
}
