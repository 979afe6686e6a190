/*
 * Gives the status code that means success, 0, a name.
 */
namespace Susi4.APIs
{
    public static class SusiStatus
    {
        public const uint SUSI_STATUS_SUCCESS = 0;
    }
}
