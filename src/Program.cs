/*
 * Runs the shared export entry point with an Exporter, then prints End.
 */
using System;

namespace UnityExporter
{
    class Program
    {
        static void Main(string[] args)
        {
            GenericUnits.CodeExporters.DefaultEntryPoint.Main(args, new Exporter());
            Console.WriteLine("End");
        }
    }
}
