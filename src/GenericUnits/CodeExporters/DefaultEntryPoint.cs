/*
 * Command-line driver that needs exactly two arguments and runs the given exporter. It turns a
 * usage error or any exception into exit code 1, printing the exception to standard error.
 */
using System;

namespace GenericUnits.CodeExporters
{
	public static class DefaultEntryPoint
	{
		public static void Main(string[] args, GenericExporter exporter)
		{
			if (args.Length != 2)
			{
				Console.WriteLine("Usage: " + AppDomain.CurrentDomain.FriendlyName + " <project file> <target folder>");
				Environment.ExitCode = 1;
				return;
			}
			try
			{
				exporter.Export(args[0], args[1]);
			}
			catch (Exception ex)
			{
				Utils.OutputFormatter.OutputException(ex);
				Environment.ExitCode = 1;
			}
		}
	}
}
