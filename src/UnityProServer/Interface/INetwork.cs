/*
 * COM interface for a network: Name, at dispatch id 0, is the default member and can be both read
 * and written, and Export writes the network to the given file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityProServer
{
	[ComImport]
	[Guid("096A0962-6EFD-11D5-88FC-00062926BB4F")]
	[TypeIdentifier]
	[DefaultMember("Name")]
	public interface INetwork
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

		[DispId(10)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);
	}
}
