/*
 * Defines event arguments for received TCP data (bytes, client and port) and for a change in
 * connection status. TcpClientReceived wraps one TcpClient and passes each received buffer to a
 * single static delegate, which every instance shares.
 */
using System;
using System.Net.Sockets;
using System.Threading.Tasks;


namespace RentaZa.Comman
{
	public class DataReceivedEventArgs : EventArgs
	{
		public byte[] Data { get; private set; }
		public TcpClient Client { get; private set; }
		public int Port { get; private set; }

		public DataReceivedEventArgs(byte[] data, TcpClient client, int port)
		{
			this.Data = data;
			this.Client = client;
			this.Port = port;
		}
	}
	public class CommunicationStatusChangedEventArgs : EventArgs
	{
		public bool Connected { get; private set; }

		public CommunicationStatusChangedEventArgs(bool connected)
		{
			this.Connected = connected;
		}
	}
	#region TCP server receivedData
	public class TcpClientReceived
	{
		/// <summary>
		/// Readonly, so each wrapper stays bound to the client given at construction.
		/// </summary>
		public readonly TcpClient Client;

		~TcpClientReceived()
		{

		}

		public TcpClientReceived(TcpClient tcpClient)
		{
			this.Client = tcpClient;

		}
		public Task task;
		/// <summary>
		/// Static, so assigning dlg_ReceivedTCPData replaces the handler for every
		/// TcpClientReceived instance at once.
		/// </summary>
		static Dlg_ReceivedTCPData m_dlg_ReceivedTCPData;
		public static Dlg_ReceivedTCPData dlg_ReceivedTCPData
		{
			get { return m_dlg_ReceivedTCPData; }
			set
			{
				m_dlg_ReceivedTCPData = value;
			}
		}
		internal void ReceivingClientData_FromClient(byte[] actualBuffer, TcpClient tcpClient, int port)
		{
			try
			{
				// With no handler assigned, the received buffer is dropped and nothing happens.
				if (m_dlg_ReceivedTCPData != null)
					m_dlg_ReceivedTCPData(actualBuffer, tcpClient, port);
			}
			catch (Exception ex)
			{
				// Exceptions from the handler are logged and not rethrown, so the caller
				// continues.
				ExceptionHandler.handleException(ex);
				actualBuffer = null;
			}
			finally
			{
				actualBuffer = null;
			}
		}
	}
	#endregion
}
