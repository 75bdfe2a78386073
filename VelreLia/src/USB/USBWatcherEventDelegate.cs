/*
 * Delegate type for USB watcher events, given a device ID string.
 */
using VelreLia.General;

namespace VelreLia.USB
{
    public delegate void USBWatcherEventDelegate(string sDeviceID);
}
