/*
 * Writes an exception's full type name and message to standard error.
 */
using System;

namespace GenericUnits.Utils
{
	public static class OutputFormatter
	{
		public static void OutputException(Exception ex)
		{
			Console.Error.WriteLine(ex.GetType().FullName + ": " + ex.Message);
		}
	}
}
