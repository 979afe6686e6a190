/*
 * Identifies events carried by HostEventArgs; NONE is its value until SetEventID is called.
 */
namespace PluginInterface
{
    public enum HostEventID
    {
        NONE,
        PLUGINS_RELOADED
    }
}
