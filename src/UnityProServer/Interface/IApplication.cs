/*
 * COM application interface: its indexer yields the open project, and ProjectClose closes it.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace UnityProServer
{
	[ComImport]
	[Guid("976E88E4-4684-11D4-8215-00104B448E0B")]
	[TypeIdentifier]
	public interface IApplication
	{
		/// <summary>
		/// The int argument is a write-access token that defaults to 0.
		/// </summary>
		[IndexerName("Project")]
		IProject this[[In] int lWriteAccessToken = 0] { [DispId(1)] [return: MarshalAs(UnmanagedType.Interface)] get; }

		[DispId(24)]
		void ProjectClose();

	}
}
