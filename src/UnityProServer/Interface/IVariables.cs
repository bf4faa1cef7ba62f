/*
 * COM interface for the project variables, which can be enumerated and which Export writes to a
 * file; the exporter calls it for its Variables entry.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityProServer
{
	[ComImport]
	[Guid("06BEE8EF-42B8-11D4-A1E9-000629A2F326")]
	[TypeIdentifier]
	public interface IVariables : System.Collections.IEnumerable
	{
		[DispId(9)]
		void Export([In][MarshalAs(UnmanagedType.BStr)] string FileNameExport, [In] int ExportOption = 0);
	}
}
