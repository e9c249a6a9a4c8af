/*
 * Contract for deciding whether a toolbar item may connect, and for handling that connection.
 */
using Xamarin.Forms;

internal interface IConnectHandler
{
    bool CanConnect(ToolbarItem item);

    void OnConnect(ToolbarItem item);
}
