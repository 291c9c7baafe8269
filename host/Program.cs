// The start's command line: settings, then one command a line from standard input.
using System;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Host [--server URL] [--device ID] [--screen WxH]: builds the game, signs in, then
        /// carries out the commands read from standard input, one a line, printing their output.
        /// </summary>
        public static int Main(string[] args)
        {
            string server = "http://127.0.0.1:8080/";
            string device = null;
            int width = 1280, height = 720;
            for (int i = 0; i < args.Length; i += 2)
            {
                switch (i + 1 < args.Length ? args[i] : "")
                {
                    case "--server": server = args[i + 1]; break;
                    case "--device": device = args[i + 1]; break;
                    case "--screen":
                        string[] wh = args[i + 1].Split('x');
                        width = int.Parse(wh[0]);
                        height = int.Parse(wh[1]);
                        break;
                    default:
                        Console.Error.WriteLine("usage: Host [--server URL] [--device ID] [--screen WxH]");
                        return 2;
                }
            }

            GameHost host = GameHost.Build(server, device, width, height);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // piped commands are echoed, so the output reads as a transcript
                if (Console.IsInputRedirected && line.Trim().Length > 0) Console.WriteLine("> " + line);
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
