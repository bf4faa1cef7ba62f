/*
 * COM interface for a DDT: Name, at dispatch id 0, is the default member, and Export writes the
 * type to the given file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityProServer
{
	[ComImport]
	[Guid("92A2EDDC-1A24-11D5-B23A-0002553484A6")]
	[TypeIdentifier]
	[DefaultMember("Name")]
	public interface IDdt
	{
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}

		[DispId(13)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);
	}
}
