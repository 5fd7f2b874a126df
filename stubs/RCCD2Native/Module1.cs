// Stand-in for the native rccd2 library that RCCD2Wrapper (095) wraps: the global functions
// (Module1: operator new and delete, rccd_close_rstream) and the option/request structures. Only
// what the wrapper calls. Memory comes from the process heap; closing a stream marks the request
// closed.
using System.Runtime.InteropServices;

public struct rccd_options
{
    public int flags;
}

public struct rccd_request
{
    public int stream;
    public int open;
}

public static unsafe class Module1
{
    /// <summary>The native operator new: size bytes of zeroed memory.</summary>
    public static void* @new(uint size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((int)size);
        for (uint i = 0; i < size; i++)
        {
            p[i] = 0;
        }
        return p;
    }

    /// <summary>The native operator delete: frees memory that @new returned.</summary>
    public static void delete(void* p)
    {
        Marshal.FreeHGlobal((System.IntPtr)p);
    }

    /// <summary>Closes the result stream of a request; a null request has nothing open.</summary>
    public static void rccd_close_rstream(rccd_options* opts, rccd_request* req)
    {
        if (req != null)
        {
            req->open = 0;
            req->stream = -1;
        }
    }
}
