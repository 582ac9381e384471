using System;

namespace Vallator.Wia
{
    class WiaEventArgs : EventArgs
    {
        public string DeviceId { get; private set; }

        public WiaEventArgs(string deviceId)
        {
            DeviceId = deviceId;
        }
    }
}
