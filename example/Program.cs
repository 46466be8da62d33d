/*
 * Command-line entry point: builds a Host from the scenario file named by the first argument, then
 * runs the service or dialog named by the second argument with the remaining arguments and prints
 * the formatted result.
 */
using System;
using System.IO;
using System.Linq;

namespace Example
{
    public static class Program
    {
        /// <summary>Example.exe SCENARIO SERVICE-ID [ARGS...]  or  Example.exe SCENARIO dialog ID [ARGS...]</summary>
        [STAThread]
        public static int Main(string[] args)
        {
            // Exits with 2 when there are too few arguments and with 0 after a run.
            if (args.Length < 2)
            {
                Console.WriteLine("usage: Example.exe SCENARIO SERVICE-ID [ARGS...] | SCENARIO dialog ID [ARGS...]");
                return 2;
            }
            Host host = new Host(File.ReadAllLines(args[0]));
            Console.WriteLine("result: " + Host.Format(host.Run(args[1], args.Skip(2).ToArray())));
            return 0;
        }
    }
}
