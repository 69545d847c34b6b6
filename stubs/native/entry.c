/*
 * entry.c - plain stand-in for the native library entry.dll.
 *
 * entry.dll holds the single result callback of the TRAMO-SEATS engine (ctrslib.dll).
 * The managed side (TramoSeats/C2Net/UCB_Results.cs, class Results) registers its delegate
 *     unsafe delegate void entry(Int32 code, double* buffer, Int32 size);
 * through
 *     [DllImport("entry.dll", CallingConvention = CallingConvention.StdCall)]
 *     static extern void SetCallBack(entry fn);
 * and unregisters it with SetCallBack(null). The engine (libctrslib.so) hands every result
 * to the managed collector through EntryCall(code, buffer, size), which forwards it to the
 * registered callback, or drops it when none is registered.
 *
 * StdCall and Cdecl are the same convention on x86-64 Linux, so plain C functions serve.
 */

typedef void (*entry_fn)(int code, double *buffer, int size);

static entry_fn g_entry = 0;

/* Registers (or, with a null pointer, removes) the managed result callback. */
void SetCallBack(entry_fn fn)
{
    g_entry = fn;
}

/* Called by the engine for each result: code is an EntryCode value, buffer holds size values. */
void EntryCall(int code, double *buffer, int size)
{
    if (g_entry != 0)
        g_entry(code, buffer, size);
}
