/*
 * Command-line entry that checks its arguments and that the wrapped DLL exists, then generates a
 * connector assembly embedding that DLL and any dependency paths listed after it.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ElbeRix.Flow.Connector.Wrapper
{
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("Usage: <output dll-name> <wrapped dll-path> [<wrapped dll-path dependencies>]");
                return;
            }

            // Made absolute because Assembly.LoadFile rejects relative paths.
            string path = Path.GetFullPath(args[1]);
            if (!File.Exists(path))
            {
                Console.WriteLine("Can not find input in " + path);
                return;
            }

            // GenerateConnector resolves each dependency path to a full path itself.
            string[] deps = args.Skip(2).ToArray();
            DLLWrapper.GenerateConnector(args[0], System.Reflection.Assembly.LoadFile(path), deps);
        }
    }
}
