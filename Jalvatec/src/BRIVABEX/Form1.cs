/*
 * An empty class; its constructor does nothing and it holds no state.
 */
namespace BRIVABEX
{
    public class Form1
    {
        public Form1()
        {
            
        }
    }
}
