/*
 * Holds native pointer fields for rccd calls and allocates one int-sized block at construction,
 * which Dispose releases.
 */
using System;
using System.Runtime.InteropServices;

public class RCCD2Wrapper : IDisposable
{
	private unsafe rccd_options* opts;
	private unsafe rccd_request* req;
	private unsafe int * req_sz;
	private int sock;

	public unsafe RCCD2Wrapper()
	{
		// Four bytes hold a single int, and the block must go back through Module1.delete, which
		// Dispose does.
		req_sz = (int*)Module1.@new(4u);
	}

	private void eg() 
	{
	}

	public unsafe void CloseStream()
	{
		Module1.rccd_close_rstream(opts, req);
	}

	protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] Boolean t)
	{
		// Frees the block the constructor allocated; a second Dispose finds it gone.
		if (req_sz != null)
		{
			Module1.delete(req_sz);
			req_sz = null;
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}
}
