/*
 * Contract for receiving host events; OnHostEvent has the same parameters as the HostEventHandler
 * delegate.
 */
namespace PluginInterface
{
    public interface IHostEvent
    {
        void OnHostEvent(object sender, HostEventArgs e);
    }
}
