/*
 * COM interface for a task: Name, at dispatch id 0, is the default member, and Export writes the
 * task to the given file path.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;

namespace UnityProServer
{
	[ComImport]
	[Guid("7AFD0FF3-CCE7-11D4-A254-0006290515BB")]
	[DefaultMember("Name")]
	[TypeIdentifier]
	public interface ITask
	{
		string Name
		{
			[DispId(0)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
		}
		[DispId(11)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);
	}
}
