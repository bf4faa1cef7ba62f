/*
 * COM interface for an I/O event: Name, at dispatch id 0, is the default member, and Export writes
 * the event to the given file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityProServer
{
	[ComImport]
	[Guid("06727041-CC63-11D4-A254-0006290515BB")]
	[DefaultMember("Name")]
	[TypeIdentifier]
	public interface IIOEvent
	{
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(8)]
		void Export([In] [MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);
	}
}
