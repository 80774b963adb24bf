using System;
using System.Reflection;

namespace AndroidForm.Tests
{
    /// <summary>
    /// The child process that a test runs its app in: Program TYPE METHOD ARGS... calls that static
    /// method and exits 1 with the failure on standard output.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                Type type = typeof(Program).Assembly.GetType(args[0], true);
                type.GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Invoke(null, args[2..]);
                Console.Out.Flush();
                Environment.Exit(0);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("FAILED: " + e.InnerException);
            }
            Console.Out.Flush();
            Environment.Exit(1);
            return 1;
        }
    }
}
