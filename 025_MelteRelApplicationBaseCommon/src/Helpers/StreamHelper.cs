using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace MelteRel.ApplicationBase.Common.Helpers
{
	/// <summary>
	/// Represents a managed wrapper around an IStream unmanaged COM interface.
	/// </summary>
	public class StreamHelper : IStream, IDisposable
	{

		/// <summary>
		/// constructs a managed stream interface.  Allocates length of bytes.
		/// </summary>
		/// <param name="bytes">The bytes to store on the stream.</param>
		public unsafe StreamHelper(byte[] bytes)
		{
			// The bytes are copied into a newly allocated stream owned by this object. Every
			// IStream member below forwards to that stream, so calling them after Dispose fails on
			// the null field.
			unmanagedStream = null;
			this.CreateStream(bytes.Length);
			int written = 0;
			if (unmanagedStream != null)
			{
				unmanagedStream.Write(bytes, bytes.Length, new IntPtr(
					(void*)&written));
				// Rewinds so the first read starts at byte 0; otherwise reads would begin at the
				// end and return nothing.
				unmanagedStream.Seek(0, 0, new IntPtr());
			}
		}


		/// <summary>
		/// constructs a managed stream interface.  Allocates length of bytes.
		/// </summary>
		public StreamHelper(int length)
		{
			this.unmanagedStream = null;
			// Allocates a stream of the given size with its position at 0.
			this.CreateStream(length);
		}

		/// <summary>
		/// constructs a managed stream interface from an unmanaged one.  Reads entire unmanaged stream.
		/// </summary>
		/// <param name="stream">The unmanaged stream to protect.</param>
		public unsafe StreamHelper(IStream stream)
		{
			unmanagedStream = null;
			System.Runtime.InteropServices.ComTypes.STATSTG stats;
			// The size comes from Stat, and the whole source is read in one call. The source is
			// left positioned after the read and is not released here.
			stream.Stat(out stats, 0);
			int outSize = (int)stats.cbSize;
			byte[] bytes = new byte[outSize];
			// The source is rewound first, so the copy starts at byte 0 wherever the caller left
			// its position.
			stream.Seek(0, 0, new IntPtr());
			int read = 0;
			stream.Read(bytes, outSize, new IntPtr((void*)&read));

			CreateStream(bytes.Length);
			int written = 0;
			if (unmanagedStream != null)
			{
				unmanagedStream.Write(bytes, bytes.Length, new IntPtr((void*)&written));
				unmanagedStream.Seek(0, 0, new IntPtr());
			}
		}

		/// <summary>
		/// Creates and initializes the stream.
		/// </summary>
		/// <param name="length">The length of memory to allocate.</param>
		protected void CreateStream(int length)
		{
			// Releases any previous stream before replacing it, so the old reference is not kept.
			this.CleanUp();

			// Flag 2 matches NATIVE_CONST_GMEM_MOVEABLE. With deleteOnRelease true, the global
			// memory is freed when the stream is finally released.
			StreamHelper.CreateStreamOnHGlobalPtr(StreamHelper.GlobalAllocPtr(NATIVE_CONST_GMEM_MOVEABLE, new IntPtr(length)), true, out unmanagedStream);
		}

		/// <summary>
		/// Performs cleanup when this object is finalized.
		/// </summary>
		~StreamHelper()
		{
			// The finalizer and Dispose both go through CleanUp. It nulls the field, so a second
			// call releases nothing.
			Dispose(false);
		}

		/// <summary>
		/// Reinitializes the member variables.
		/// </summary>
		private void CleanUp()
		{
			if (unmanagedStream != null)
			{
				System.Runtime.InteropServices.Marshal.ReleaseComObject(unmanagedStream);
				unmanagedStream = null;
			}
		}
        #region IStream
        #pragma warning disable 1591 // Disable warnings for XML comments
		/// <summary>
		/// Interface method.
		/// </summary>
		public void Read(byte[] pv, int cb, IntPtr pcbRead)
		{
			unmanagedStream.Read(pv, cb, pcbRead);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Write(byte[] pv, int cb, IntPtr pcbWritten)
		{
			unmanagedStream.Write(pv, cb, pcbWritten);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
		{
			unmanagedStream.Seek(dlibMove, dwOrigin, plibNewPosition);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void SetSize(long libNewSize)
		{
			unmanagedStream.SetSize(libNewSize);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void CopyTo(IStream pstm, long cb,
			IntPtr pcbRead, IntPtr pcbWritten)
		{
			unmanagedStream.CopyTo(pstm, cb, pcbRead, pcbWritten);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Commit(int grfCommitFlags)
		{
			unmanagedStream.Commit(grfCommitFlags);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Revert()
		{
			unmanagedStream.Revert();
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void LockRegion(long libOffset, long cb, int dwLockType)
		{
			unmanagedStream.LockRegion(libOffset, cb, dwLockType);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void UnlockRegion(long libOffset, long cb, int dwLockType)
		{
			unmanagedStream.UnlockRegion(libOffset, cb, dwLockType);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
		{
			unmanagedStream.Stat(out pstatstg, grfStatFlag);
		}

		/// <summary>
		/// Interface method.
		/// </summary>
		public void Clone(out IStream ppstm)
		{
			unmanagedStream.Clone(out ppstm);
		}
        #endregion
        #pragma warning restore 1591

		/// <summary>
		/// Releases all resources used by this object.  It simply calls the Dispose(bool) overload
		/// passing true and surpresess finalization for this object.
		/// </summary>
		public void Dispose()
		{
			this.Dispose(true);
			// Finalization is suppressed because Dispose has already done the cleanup the
			// finalizer would do.
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Performs the work associated with Dispose and Finalize.
		/// </summary>
		/// <param name="disposing">Indicates whether object is being finalized, or disposed as a result of an explicit
		/// call to Dispose.</param>
		protected virtual void Dispose(bool disposing)
		{
			// The disposing flag is not consulted; both paths run the same cleanup.
			CleanUp();
		}

		/// <summary>
		/// Represents the unmanaged IStream COM interface.
		/// </summary>
		private System.Runtime.InteropServices.ComTypes.IStream unmanagedStream;

		/// <summary>
		/// Native library OLE32.dll.
		/// </summary>
		private const string NATIVE_LIB_OLE32 = "ole32.dll";

		/// <summary>
		/// Native library KERNEL32.dll.
		/// </summary>
		private const string NATIVE_LIB_KERNEL32 = "kernel32";

		/// <summary>
		/// From ole32.dll directly.   Creates a memory stream.
		/// </summary>
		/// <param name="globalHandle"></param>
		/// <param name="deleteOnRelease"></param>
		/// <returns></returns>
		[System.Runtime.InteropServices.DllImport(NATIVE_LIB_OLE32)]
		internal static extern int CreateStreamOnHGlobal(int globalHandle, bool deleteOnRelease,
			out System.Runtime.InteropServices.ComTypes.IStream streamAddress);

		/// <summary>
		/// Allocates memory from the unmanaged memory of the process.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(NATIVE_LIB_KERNEL32)]
		internal static extern int GlobalAlloc(
			int flags, int requiredSize);

		/// <summary>
		/// Creates a memory stream on a pointer-sized global memory handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(NATIVE_LIB_OLE32, EntryPoint = "CreateStreamOnHGlobal")]
		private static extern int CreateStreamOnHGlobalPtr(IntPtr globalHandle, bool deleteOnRelease,
			out System.Runtime.InteropServices.ComTypes.IStream streamAddress);

		/// <summary>
		/// Allocates memory and returns a pointer-sized global memory handle.
		/// </summary>
		[System.Runtime.InteropServices.DllImport(NATIVE_LIB_KERNEL32, EntryPoint = "GlobalAlloc")]
		private static extern IntPtr GlobalAllocPtr(
			int flags, IntPtr requiredSize);

		/// <summary>
		/// Defines values for GlobalAlloc
		/// </summary>
		private const int NATIVE_CONST_GMEM_MOVEABLE = 0x0002;
	}
}
