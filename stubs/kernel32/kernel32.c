/*
 * Stand-in for the one Windows kernel32 function the Common library imports:
 * CopyMemory(dest, src, count), declared by RuntimeWrapperComChannel as
 * [DllImport("kernel32.dll")] void CopyMemory(IntPtr, IntPtr, uint). Built by stubs/Native.targets
 * into kernel32.dll.so, the file .NET probes for that import on Linux. Copies with memmove.
 */
#include <string.h>

void CopyMemory(void *dest, const void *src, unsigned int count)
{
    memmove(dest, src, count);
}
