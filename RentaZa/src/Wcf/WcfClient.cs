/*
 * Holds what the host knows about one subscribed WCF session: its session id, the callback channel
 * used to push messages back to that session, and the process id it registered with. The
 * constructor sets these values and nothing outside changes them. Stop cancels the internal token
 * source, and Dispose calls Stop and then marks the object as disposed.
 */
using RentaZa.Comman;
using RentaZa.Interface;
using System;
using System.Threading;

namespace RentaZa.Wcf
{
    public class WcfClient : IDisposable
    {
        public bool Disposed { get; private set; }

        public string SessionId { get; private set; }
        public int ProcessID { get; private set; }

        // The callback interface
        public IWCFClientCallBack Client { get; private set; }

        private CancellationTokenSource m_cancellationTokenSource = new CancellationTokenSource();


        public WcfClient(string sessionId,IWCFClientCallBack client, int processID)
        {
            this.SessionId = sessionId;
            this.Client = client; 
            this.ProcessID = processID;
        }

       
        public void Enqueue(object message)
        {
          

        }

        public void Stop()
        {
            m_cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Disposed becomes true even when Stop throws, because it is set in the finally block
        /// after the error is logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                this.Stop();
            
            }
            catch (Exception e)
            {
                Comman.ExceptionHandler.handleException(e);
            }
            finally { this.Disposed = true; }
        }
        
    }
}
