// Stand-in for the MXKSPUMPERLib COM interop of the vendor's stream pumper service, which is a Windows
// COM server that can't be had here. PumpControl sends a control code to that service; with no
// service there is nobody to tell, so it reports that nothing was done.
using System;

namespace MXKSPUMPERLib
{
    public class StreamPumperClass
    {
        public int PumpControl(int code, object input, IntPtr output)
        {
            return 0;
        }
    }
}
