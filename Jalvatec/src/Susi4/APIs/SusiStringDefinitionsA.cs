/*
 * Gives the board-name string id, 1, a name.
 */
namespace Susi4.APIs
{
    public static class SusiStringDefinitionsA
    {
        public const uint SUSI_ID_BOARD_NAME_STR = 1;
    }
}
