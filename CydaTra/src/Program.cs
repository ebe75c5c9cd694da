/*
 * Sets up the shared toolkit for command-line use, then passes the process arguments to the
 * toolkit's command manager behind a program-name entry.
 */
using System;
using NORSANEX;

namespace CydaTra
{
    class Program
    {
        static void Main(string[] args)
        {
            Shared.Configuration.SetConfigurationForType(Shared.Configuration.Type.CLI);
            var norsanexArgs = new String_Vector(1 + args.Length);
            // The program name goes first, ahead of the user arguments.
            norsanexArgs.Add("cydatra");
            foreach (var arg in args) norsanexArgs.Add(arg);
            CLIManager.defaultManager().executeCommand(norsanexArgs);
        }
    }
}
