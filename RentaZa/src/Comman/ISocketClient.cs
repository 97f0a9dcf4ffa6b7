/*
 * Contract for a socket connection: start it, send bytes or text either blocking or not, receive
 * through DataReceived, and disconnect.
 */
using System;

namespace RentaZa.Comman
{
    public interface ISocketClient
    {
        void Start();
        event EventHandler<DataReceivedEventArgs> DataReceived;
        /// <summary>
        /// Only the byte overload of the blocking send returns a bool; the string overload returns
        /// nothing.
        /// </summary>
        bool SendDataSync(byte[] buffer);
        void SendDataAsync(byte[] buffer);
        void SendDataAsync(string data);
        void SendDataSync(string data);
        void Disconnect();
    }
}
