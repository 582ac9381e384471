/*
 * Event arguments that carry one device identifier string, set once at construction.
 */
using System;

namespace Vallator.Wia
{
    public class WiaEventArgs : EventArgs
    {
        public string DeviceId { get; private set; }

        public WiaEventArgs(string deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
