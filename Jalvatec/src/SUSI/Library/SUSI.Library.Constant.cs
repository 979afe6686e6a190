/*
 * Holds one static platform name, shared across the process and starting empty.
 */
namespace SUSI.Library
{
    public static class SUSI_Parameter
    {
        public static string PlatformName = "";
    }
}
