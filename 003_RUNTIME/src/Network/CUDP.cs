using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RUNTIME.Network
{
    /// <summary>
    /// CUDP adalah Class untuk membantu proses komunikasi UDP Client dan UDP Broadcast.
    /// </summary>
    public class CUDP
    {
        #region " DELEGATE "
        /// <summary>
        /// delegasi untuk handle ketika server mengirimkan data ke client.
        /// </summary>
        /// <param name="data"></param>
        public delegate void OnReceivedEventHandler(byte[] data);

        /// <summary>
        /// Delegasi untuk handle ketika client terhubung ke server.
        /// </summary>
        /// <param name="serverInfo"></param>
        public delegate void OnConnectedEventHandler(IPEndPoint serverInfo);
        #endregion

        #region " OBJECT "
        /// <summary>
        /// objek untuk komunikasi UDP,Broadcast
        /// </summary>
        private Socket _udpServer;

        /// <summary>
        /// objek untuk komunikasi UDP
        /// </summary>
        private UdpClient _udpClient;

        /// <summary>
        /// objek untuk menerima data dari Broadcast
        /// </summary>
        private IPEndPoint _endPointBroadcastReceiver;
        #endregion

        #region " ATTRIBUT "
        /// <summary>
        /// attribute maximal byte yang dapat diterima.
        /// </summary>
        private Int32 _maxBytes = 0;

        /// <summary>
        /// attribute event delegasi untuk client ketika menerima data.
        /// </summary>
        public event OnReceivedEventHandler OnReceived;

        /// <summary>
        /// attribute event delegasi untuk client ketika sukses terhubung ke server.
        /// </summary>
        public event OnConnectedEventHandler OnConnected;

        /// <summary>
        /// attribute byte array yang menampung buffer.
        /// </summary>
        private Byte[] _buffData;

        /// <summary>
        /// tempat untuk menampung Thread untuk broadcast.
        /// </summary>
        private Thread _broadcastThread;

        /// <summary>
        /// port UDP untuk mendengarkan client.
        /// </summary>
        private Int32 _serverPort = 0;

        /// <summary>
        /// port UDP untuk broadcast
        /// </summary>
        private Int32 _broadcastPort = 0;

        #endregion

        //*****************************************
        #region " CHILD SECTION "

        //*****************************************
        #region " SEND "

        /// <summary>
        /// proses untuk mengirim data secara UDP ke suatu host tertentu tanpa respon balik dari server
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="command"></param>
        public void SendCommand(string serverIP, Int32 serverPort, params byte[] command)
        {
            // Each call opens its own UdpClient and disposes it once the datagram is sent. No
            // reply is read.
            using (UdpClient xUdpSender = new UdpClient())
            {
                xUdpSender.Connect(serverIP, serverPort);
                xUdpSender.Send(command, command.Length);
            }
        }

        /// <summary>
        /// proses untuk mengirim data secara UDP ke suatu host tertentu tanpa respon balik dari server
        /// </summary>
        /// <param name="serverIP"></param>
        /// <param name="serverPort"></param>
        /// <param name="command"></param>
        public void SendCommand(string serverIP, Int32 serverPort, string command)
        {
            // Encoding.ASCII turns every non-ASCII character into '?'.
            Byte[] xBytes = Encoding.ASCII.GetBytes(command);
            this.SendCommand(serverIP, serverPort, xBytes);
        }

        #endregion
        //*****************************************
        #region " BROADCAST "

        /// <summary>
        /// proses untuk mengirim data secara Broadcast dengan respon balik dari server
        /// </summary>
        /// <param name="broadCastPort"></param>
        /// <param name="receivedEvent"></param>
        /// <param name="command"></param>
        public void BroadcastMessage(Int32 broadCastPort, OnReceivedEventHandler receivedEvent, params byte[] command)
        {
          this.BroadcastMessageInternal(broadCastPort, receivedEvent, command);
        }

        /// <summary>
        /// proses untuk mengirim data secara Broadcast dengan respon balik dari server
        /// </summary>
        /// <param name="broadCastPort"></param>
        /// <param name="receivedEvent"></param>
        /// <param name="command"></param>
        public void BroadcastMessage(Int32 broadCastPort, OnReceivedEventHandler receivedEvent, string command)
        {
          Byte[] xBytes = Encoding.ASCII.GetBytes(command);
          this.BroadcastMessageInternal(broadCastPort, receivedEvent, xBytes);
        }

		private void BroadcastMessageInternal(Int32 broadCastPort, OnReceivedEventHandler receivedEvent, params byte[] command)
		{
			// Any earlier listener or broadcast receiver is closed first. Its pending receive then
			// fails and sees it was replaced.
			this.StopListening();

			_broadcastPort = broadCastPort;
			_udpServer = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
			_udpServer.EnableBroadcast = true;
			IPEndPoint xBroadcastTo = new IPEndPoint(IPAddress.Broadcast, _broadcastPort);
			// Connecting a datagram socket only sets the default destination and makes the system
			// pick a local port. LocalEndPoint is read after this so it holds that port.
			_udpServer.Connect(xBroadcastTo);
			_endPointBroadcastReceiver = (IPEndPoint)_udpServer.LocalEndPoint;  //receipent 
			_udpServer.Send(command);
			_udpServer.Close();
        
			// Replies come back to the port the broadcast left from. A new UdpClient is bound
			// there once the sending socket is closed.
			_udpClient = new UdpClient(_endPointBroadcastReceiver);
        
			// The handler is assigned and the thread started only when no receive thread is
			// recorded. Otherwise receivedEvent is not stored.
			if (_broadcastThread == null)
			{
				OnReceived = receivedEvent;
				_broadcastThread = new Thread(new ThreadStart(BroadcastReceiving));
				_broadcastThread.IsBackground = true;
				_broadcastThread.Priority = ThreadPriority.Normal;
				_broadcastThread.Start();
			}
		}

		private void BroadcastReceiving()
		{
			Byte[] xBytes;
			// The client is captured once, so after StopListening clears or replaces _udpClient
			// the catch can tell a deliberate close from a real error.
			UdpClient xClient = _udpClient;
			lock (this)
			{
				while (true)
				{
					try
					{
						// Receive overwrites _endPointBroadcastReceiver with the address of
						// whoever replied.
						xBytes = xClient.Receive(ref _endPointBroadcastReceiver);
					}
					catch (Exception)
					{
						// ditutup oleh StopListening
						if (xClient != _udpClient) return;
						throw;
					}
					// OnReceived runs on this background thread, not on the caller's thread.
					if (OnReceived != null) OnReceived(xBytes);
				}
			}
		}

		#endregion
		//*****************************************
		#region " LISTENING " 
		/// <summary>
		/// proses yang berfungsi untuk mendengarkan data secara UDP dari client
		/// </summary>
		/// <param name="maxBytes"></param>
		/// <param name="listeningPort"></param>
		/// <param name="connectedEvent"></param>
		/// <param name="receivedEvent"></param>
		public void Listening(Int32 maxBytes, Int32 listeningPort, OnConnectedEventHandler connectedEvent, OnReceivedEventHandler receivedEvent)
		{
			_maxBytes = maxBytes;
			_buffData = new Byte[_maxBytes];

			_udpServer = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

			String xHostName = Dns.GetHostName();
			IPAddress[] xIpAddresses = Dns.GetHostByName(xHostName).AddressList;
			// Only the first address the host name resolves to is bound. Clients must send to that
			// address.
			IPAddress xCurrentLocalIpAddress = xIpAddresses[0];

			_serverPort = listeningPort;
			IPEndPoint xCurrentEndPoint = new IPEndPoint(xCurrentLocalIpAddress, _serverPort);

			_udpServer.Bind(xCurrentEndPoint);

			OnConnected = connectedEvent;
			// OnConnected fires synchronously once the socket is bound, with the local endpoint,
			// before any client has sent anything.
			if (OnConnected != null) OnConnected(xCurrentEndPoint);

			OnReceived = receivedEvent;
			// Listening returns at once. Data arrives later through ReceivingData callbacks.
			this.WaitForData();
		}

		public void StopListening()
		{
			if (_udpServer != null)
			{
				this.ResetBuffer();
				_udpServer.Close();
				_udpServer = null;
			}
			if (_udpClient != null)
			{
				_udpClient.Close();
				_udpClient = null;
				// Clearing the thread reference lets the next broadcast start a fresh receive
				// thread.
				_broadcastThread = null;
			}
		}

		#endregion
		//*****************************************
		#region " SUB " 

		private void ResetBuffer()
		{
			_buffData = null;
			_buffData = new Byte[_maxBytes];
		}
		/// <summary>
		/// method untuk menunggu data dari client
		/// </summary>
		private void WaitForData()
		{
			_udpServer.BeginReceive(
					_buffData,
					0, _buffData.Length,
					SocketFlags.None,
					new AsyncCallback(ReceivingData),
					_udpServer);
		}

		/// <summary>
		/// event delegasi ketika UDP menerima data dari Client
		/// </summary>
		/// <param name="ar"></param>
		private void ReceivingData(IAsyncResult ar)
		{
			// AsyncState is the socket that began this receive. Comparing it with _udpServer
			// detects a stopped or replaced listener.
			Socket xServer = (Socket)ar.AsyncState;
			Int32 xLength;
			try
			{
				xLength = xServer.EndReceive(ar);
			}
			catch (Exception)
			{
				// ditutup oleh StopListening
				if (xServer != _udpServer) return;
				throw;
			}
			// A receive that finished after the listener was stopped or replaced is dropped, and
			// no new receive is started.
			if (xServer != _udpServer) return;
			Byte[] xData = new Byte[xLength];
			// Only the received length is copied, e.g. 10 bytes out of a 1024-byte buffer give a
			// 10-byte array.
			Array.Copy(_buffData, xData, xLength);
			this.ResetBuffer();
			// The next receive is started before OnReceived is raised. A slow or throwing handler
			// therefore does not stop listening.
			this.WaitForData();
			if (OnReceived != null) OnReceived(xData);
		}
		#endregion
		#endregion
	}
}
