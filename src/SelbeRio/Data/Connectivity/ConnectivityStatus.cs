/*
 * UNKNOWN until CheckInternet runs, CHECKING while it waits, then CONNECTED or NOT_CONNECTED.
 */
namespace SelbeRio.Data.Connectivity
{
    public enum ConnectivityStatus
    {
        UNKNOWN,
        CHECKING,
        CONNECTED,
        NOT_CONNECTED
    }
}
