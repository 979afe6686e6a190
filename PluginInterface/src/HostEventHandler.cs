/*
 * Delegate signature for host events, matching IHostEvent.OnHostEvent, so that method can serve as
 * a handler.
 */
namespace PluginInterface
{
    public delegate void HostEventHandler(object sender, HostEventArgs e);
}
