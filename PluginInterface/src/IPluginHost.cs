/*
 * Host-side entry point that a plugin calls with a HelperId request, an untyped argument and
 * itself.
 */
namespace PluginInterface
{
    public interface IPluginHost
    {
        void Helper(HelperId ID, object Obj, IPlugin Plugin);
    }
}
