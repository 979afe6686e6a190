/*
 * Lists the request kinds a plugin passes to IPluginHost.Helper; NONE is the zero default.
 */
namespace PluginInterface
{
    public enum HelperId
    {
        NONE,
        PLUGIN_RELOAD,
        FRAMEWORK_UPDATE,
        PLUGIN_UPDATE_LATER
    }
}
