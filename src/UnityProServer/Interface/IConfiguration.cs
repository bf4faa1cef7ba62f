/*
 * COM configuration interface: it exports itself to a named file and exposes the Cpu whose Family
 * and PartNumber name the device.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace UnityProServer
{
	[ComImport]
	[Guid("D07185B1-00D0-11D5-A242-0006296240B1")]
	[TypeIdentifier]
	public interface IConfiguration
	{
		[DispId(2)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);

		Cpu Cpu
		{
			[DispId(3)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

	}
}
