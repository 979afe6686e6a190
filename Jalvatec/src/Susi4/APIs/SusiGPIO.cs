using System.Runtime.InteropServices;

namespace Susi4.APIs
{
    /// <summary>
    /// GPIO levels by pin id and bit mask; each call returns a SusiStatus code.
    /// </summary>
    public static class SusiGPIO
    {
        [DllImport("Susi4", EntryPoint = "SusiGPIOSetLevel")]
        public static extern uint SusiGPIOSetLevel(uint Id, uint Bitmask, uint Level);

        [DllImport("Susi4", EntryPoint = "SusiGPIOGetLevel")]
        public static extern uint SusiGPIOGetLevel(uint Id, uint Bitmask, out uint Level);
    }
}
