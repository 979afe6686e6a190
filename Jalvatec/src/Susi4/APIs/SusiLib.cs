/*
 * Binds two entry points of the native Susi4 library, initialize and uninitialize, each returning
 * a raw uint.
 */
using System.Runtime.InteropServices;

namespace Susi4.APIs
{
    public static class SusiLib
    {
        [DllImport("Susi4", EntryPoint = "SusiLibInitialize")]
        public static extern uint SusiLibInitialize();

        [DllImport("Susi4", EntryPoint = "SusiLibUninitialize")]
        public static extern uint SusiLibUninitialize();
    }
}
