// Stand-in for the AsyncSocket library (a TCP client with event callbacks), written for this project from
// how NetworkManager (002) and NetworkGO (001) call it: a real TCP client over System.Net.Sockets. Connect,
// receive, send, close and error happen on the socket's threads; their results are queued and raised as the
// events on the caller's thread inside Update(). Close() always ends in OnClose, also when the connect failed
// or never happened. An error is final for the socket: nothing but a later Close() (OnClose) follows it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace AsyncSocket
{
	public class AsyncSocketConnectionEventArgs : EventArgs { }

	public class AsyncSocketSendEventArgs : EventArgs { }

	public class AsyncSocketReceiveEventArgs : EventArgs
	{
		public byte[] ReceiveData;	// the bytes that arrived in one read
		public int ReceiveBytes;	// how many of ReceiveData are valid

		public AsyncSocketReceiveEventArgs(byte[] data, int bytes) { ReceiveData = data; ReceiveBytes = bytes; }
	}

	public class AsyncSocketErrorEventArgs : EventArgs
	{
		public int ID;	// id of the client the error belongs to

		public AsyncSocketErrorEventArgs(int id) { ID = id; }
	}

	public delegate void AsyncSocketConnectEventHandler(object sender, AsyncSocketConnectionEventArgs e);
	public delegate void AsyncSocketCloseEventHandler(object sender, AsyncSocketConnectionEventArgs e);
	public delegate void AsyncSocketSendEventHandler(object sender, AsyncSocketSendEventArgs e);
	public delegate void AsyncSocketReceiveEventHandler(object sender, AsyncSocketReceiveEventArgs e);
	public delegate void AsyncSocketErrorEventHandler(object sender, AsyncSocketErrorEventArgs e);

	public interface AsyncSocketInterface
	{
		event AsyncSocketConnectEventHandler OnConnet;
		event AsyncSocketCloseEventHandler OnClose;
		event AsyncSocketSendEventHandler OnSend;
		event AsyncSocketReceiveEventHandler OnReceive;
		event AsyncSocketErrorEventHandler OnError;

		bool Connect(string appId, string host, int port);
		void Send(byte[] data);
		void Close();
		void Update();
	}

	public class AsyncSocketClass : AsyncSocketInterface
	{
		public event AsyncSocketConnectEventHandler OnConnet;
		public event AsyncSocketCloseEventHandler OnClose;
		public event AsyncSocketSendEventHandler OnSend;
		public event AsyncSocketReceiveEventHandler OnReceive;
		public event AsyncSocketErrorEventHandler OnError;

		private readonly int _id;
		private readonly object _lock = new object();
		private readonly Queue<Action> _events = new Queue<Action>();
		private Socket _socket;
		private Task _sendChain = Task.CompletedTask;
		private bool _closing;		// Close() was called: socket-thread failures are no longer errors
		private bool _closeQueued;	// OnClose is queued: nothing more is queued
		private bool _errorQueued;	// OnError is queued: only OnClose may follow

		public AsyncSocketClass(int id) { _id = id; }

		/// <summary>Starts connecting; false if the host or port is unusable or a connect was already made.</summary>
		public bool Connect(string appId, string host, int port)
		{
			// appId names the application to the library; the TCP stream carries nothing of it.
			IPAddress address = Resolve(host);
			if (address == null || port <= 0 || port > 65535)
				return false;
			lock (_lock)
			{
				if (_socket != null || _closing)
					return false;
				_socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
				_socket.NoDelay = true;
			}
			Socket socket = _socket;
			Task.Run(() => Run(socket, new IPEndPoint(address, port)));
			return true;
		}

		private static IPAddress Resolve(string host)
		{
			if (string.IsNullOrEmpty(host))
				return null;
			IPAddress address;
			if (IPAddress.TryParse(host, out address))
				return address;
			try
			{
				foreach (IPAddress a in Dns.GetHostAddresses(host))
					if (a.AddressFamily == AddressFamily.InterNetwork || a.AddressFamily == AddressFamily.InterNetworkV6)
						return a;
			}
			catch (Exception) { }
			return null;
		}

		// Socket thread: connect, then read until the peer closes, the socket fails or Close() is called.
		private async Task Run(Socket socket, IPEndPoint endPoint)
		{
			try
			{
				await socket.ConnectAsync(endPoint).ConfigureAwait(false);
			}
			catch (Exception)
			{
				QueueError();
				return;
			}
			Queue(() => { if (OnConnet != null) OnConnet(this, new AsyncSocketConnectionEventArgs()); });

			byte[] buffer = new byte[8192];
			while (true)
			{
				int n;
				try
				{
					n = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), SocketFlags.None).ConfigureAwait(false);
				}
				catch (Exception)
				{
					QueueError();
					return;
				}
				if (n <= 0)
				{
					QueueClose();
					return;
				}
				byte[] data = new byte[n];
				Array.Copy(buffer, data, n);
				Queue(() => { if (OnReceive != null) OnReceive(this, new AsyncSocketReceiveEventArgs(data, n)); });
			}
		}

		/// <summary>Sends the bytes on a socket thread, in call order; OnSend follows when they are out.</summary>
		public void Send(byte[] data)
		{
			if (data == null)
				return;
			byte[] copy = (byte[])data.Clone();
			lock (_lock)
			{
				Socket socket = _socket;
				if (socket == null || _closing)
				{
					QueueError();
					return;
				}
				_sendChain = _sendChain.ContinueWith(_ =>
				{
					try
					{
						int sent = 0;
						while (sent < copy.Length)
							sent += socket.Send(copy, sent, copy.Length - sent, SocketFlags.None);
						Queue(() => { if (OnSend != null) OnSend(this, new AsyncSocketSendEventArgs()); });
					}
					catch (Exception)
					{
						QueueError();
					}
				}, TaskScheduler.Default);
			}
		}

		/// <summary>Closes the connection (or the attempt); OnClose is raised by a later Update().</summary>
		public void Close()
		{
			Socket socket;
			lock (_lock)
			{
				if (_closing)
					return;
				_closing = true;
				socket = _socket;
			}
			if (socket != null)
			{
				try { socket.Shutdown(SocketShutdown.Both); } catch (Exception) { }
				socket.Close();
			}
			QueueClose();
		}

		/// <summary>Raises, on the calling thread, every event queued since the last call.</summary>
		public void Update()
		{
			while (true)
			{
				Action raise;
				lock (_lock)
				{
					if (_events.Count == 0)
						return;
					raise = _events.Dequeue();
				}
				raise();
			}
		}

		private void Queue(Action raise)
		{
			lock (_lock)
			{
				if (!_closeQueued && !_errorQueued)
					_events.Enqueue(raise);
			}
		}

		private void QueueError()
		{
			lock (_lock)
			{
				if (_closing || _closeQueued || _errorQueued)
					return;
				_errorQueued = true;
				_events.Enqueue(() => { if (OnError != null) OnError(this, new AsyncSocketErrorEventArgs(_id)); });
			}
		}

		private void QueueClose()
		{
			lock (_lock)
			{
				if (_closeQueued)
					return;
				_closeQueued = true;
				_events.Enqueue(() => { if (OnClose != null) OnClose(this, new AsyncSocketConnectionEventArgs()); });
			}
		}
	}

	public class AsyncSocketClient : AsyncSocketClass
	{
		public AsyncSocketClient(int id) : base(id) { }
	}
}
