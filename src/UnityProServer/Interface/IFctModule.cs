/*
 * COM interface for a function module: Name, at dispatch id 0, is the default member and can be
 * both read and written, and Export writes the module to the given file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityProServer
{
	[ComImport]
	[Guid("554EAE54-4F5B-11D5-88F1-00062926BB4F")]
	[DefaultMember("Name")]
	[TypeIdentifier]
	public interface IFctModule
	{
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(0)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		[DispId(4)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);
	}
}
