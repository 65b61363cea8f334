using System;
using System.Runtime.InteropServices;

namespace Designer
{
    public static class Module1
    {
        /// <summary>
        /// Frees a native block that was handed to the host.
        /// </summary>
        public static void kf(uint block)
        {
            Marshal.FreeHGlobal(new IntPtr(block));
        }
    }
}
