// The phone stand-in's console: see Phone.cs.
using System;
using System.IO;

namespace Phone
{
    public static class Program
    {
        const string Help = "tap N|TEXT[#k], type N|TEXT = TEXT, toggle [N], back, network off|on, wait TEXT, screen, quit";

        /// <summary>
        /// Usage: Phone [--data FOLDER]. Reads one command a line; end of input quits.
        /// </summary>
        public static int Main(string[] args)
        {
            string data = args.Length == 2 && args[0] == "--data" ? Path.GetFullPath(args[1]) : null;
            using Phone phone = Phone.Start(data);
            Console.WriteLine("commands: " + Help);
            Console.WriteLine(phone.Screen());
            string command;
            while ((command = Console.ReadLine()) != null)
            {
                command = command.Trim();
                if (command == "") continue;
                if (command == "quit") break;
                Console.WriteLine("> " + command);
                try
                {
                    Run(phone, command);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                    continue;
                }
                Console.WriteLine(phone.Screen());
            }
            return 0;
        }

        static void Run(Phone phone, string command)
        {
            int space = command.IndexOf(' ');
            string verb = space < 0 ? command : command.Substring(0, space);
            string rest = space < 0 ? "" : command.Substring(space + 1).Trim();
            switch (verb)
            {
                case "tap": phone.Tap(rest); break;
                case "toggle": phone.Toggle(rest == "" ? "switch" : rest); break;
                case "back": phone.Back(); break;
                case "network": Phone.Network(rest == "on"); break;
                case "screen": phone.Idle(); break;
                case "wait":
                    if (!phone.WaitFor(rest)) Console.WriteLine("! not on the screen: " + rest);
                    break;
                case "type":
                    int equals = rest.IndexOf(" = ", StringComparison.Ordinal);
                    if (equals < 0) throw new ArgumentException("type N|TEXT = TEXT");
                    phone.Type(rest.Substring(0, equals), rest.Substring(equals + 3));
                    break;
                default: throw new ArgumentException("commands: " + Help);
            }
        }
    }
}
