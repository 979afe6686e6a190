using System.Runtime.InteropServices;
using System.Text;

namespace Susi4.APIs
{
    /// <summary>
    /// Board information strings; pSize holds the buffer size going in and the string's length
    /// coming back.
    /// </summary>
    public static class SusiBoard
    {
        [DllImport("Susi4", EntryPoint = "SusiBoardGetStringA", CharSet = CharSet.Ansi)]
        public static extern uint SusiBoardGetStringA(uint Id, StringBuilder pBuffer, ref uint pBufLen);
    }
}
