/*
 * Holds a base-station record for native interop: two uint fields around three inline fixed-size
 * character buffers of 30, 20 and 10 characters.
 */
using System.Runtime.InteropServices;
namespace Jalvatec {
    public struct SBaseStation {
        public uint uState;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 30)]
        public string LongBaseOperaterName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 20)]
        public string ShortBaseOperaterName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 10)]
        public string MMCMNC;
        public uint Mode;
    }
}
