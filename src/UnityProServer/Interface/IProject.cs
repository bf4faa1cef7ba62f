/*
 * COM project interface. The exporter reads Configuration and Variables as POU entries, reads the
 * child collections as folders, and calls Export for the whole-project archive. Each member
 * carries the dispatch id the server expects for it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace UnityProServer
{
	[ComImport]
	[Guid("06BEE8EC-42B8-11D4-A1E9-000629A2F326")]
	[TypeIdentifier]
	public interface IProject
	{
		/// <summary>
		/// Serves both as the project name and as the only device name.
		/// </summary>
		string Name
		{
			[DispId(1)]
			[return: MarshalAs(UnmanagedType.BStr)]
			get;
			[DispId(1)]
			[param: In]
			[param: MarshalAs(UnmanagedType.BStr)]
			set;
		}

		Variables Variables
		{
			[DispId(11)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Program Program
		{
			[DispId(12)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Its Cpu supplies the device name and subtype.
		/// </summary>
		Configuration Configuration
		{
			[DispId(13)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		FctModules FctModules
		{
			[DispId(15)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Networks Networks
		{
			[DispId(16)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Ddts Ddts
		{
			[DispId(17)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Dfbs Dfbs
		{
			[DispId(18)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		Efbs Efbs
		{
			[DispId(19)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
		// IODdts
		IODdts IODdts
		{
			[DispId(20)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		/// <summary>
		/// Writes the whole project to one file; the exporter names that file application.ZEF.
		/// </summary>
		[DispId(33)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameToExport, [In] int ExportOption = 0);

	}
}
