using System;
using System.Net;
using System.Net.Sockets;

namespace Cylarel.Chart.CF.Licensing
{
	/// <summary>
	/// The licence code's own SNTP client (RFC 4330). It asks one time server for the time, so that a
	/// licence naming a time server is not measured against a local clock that may have been set back.
	/// </summary>
	/// <remarks>
	/// No answer within the timeout, or a short one, throws; <see cref="LicenseManager.Now"/> then
	/// tries the next server or keeps the local clock.
	/// </remarks>
	internal class NtpClient
	{
		/// <summary>The NTP/SNTP UDP port.</summary>
		private const int NTP_PORT = 123;

		/// <summary>Length of an SNTP message without authentication fields.</summary>
		private const int PACKET_LENGTH = 48;

		/// <summary>How long to wait for the reply, in milliseconds.</summary>
		private const int RECEIVE_TIMEOUT = 3000;

		/// <summary>First byte of a request: leap indicator 0, version 3, mode 3 (client).</summary>
		private const byte CLIENT_REQUEST_HEADER = (0 << 6) | (3 << 3) | 3;

		private const int RECEIVE_TIMESTAMP_OFFSET = 32;
		private const int TRANSMIT_TIMESTAMP_OFFSET = 40;

		/// <summary>NTP era 0 starts at 1900-01-01 00:00:00 UTC.</summary>
		private static readonly DateTime m_dtEra0 = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		/// <summary>NTP era 1 starts when the 32-bit seconds wrap, at 2036-02-07 06:28:16 UTC.</summary>
		private static readonly DateTime m_dtEra1 = new DateTime(2036, 2, 7, 6, 28, 16, DateTimeKind.Utc);

		private string m_strHost;
		private byte[] m_abyReply;

		/// <summary>Initializes a new instance of the <see cref="NtpClient"/> class.</summary>
		/// <param name="host">Host name or address of the time server. Surrounding blanks are ignored, so
		/// a comma separated list may have spaces after the commas.</param>
		public NtpClient(string host)
		{
			m_strHost = (host == null) ? String.Empty : host.Trim();
		}

		/// <summary>
		/// Sends one SNTP client request to the server on UDP port 123 and waits for its reply.
		/// </summary>
		/// <exception cref="SocketException">The host cannot be resolved, or no answer came in time.</exception>
		/// <exception cref="InvalidOperationException">The answer is too short.</exception>
		public void Connect()
		{
			m_abyReply = null;

			if (m_strHost.Length == 0)
				throw new ArgumentException("No time server name given.");

			IPAddress oAddress = ResolveHost(m_strHost);

			byte[] abyRequest = new byte[PACKET_LENGTH];
			abyRequest[0] = CLIENT_REQUEST_HEADER;
			WriteTimestamp(abyRequest, TRANSMIT_TIMESTAMP_OFFSET, DateTime.UtcNow);

			UdpClient oClient = new UdpClient(oAddress.AddressFamily);
			try
			{
				oClient.Client.ReceiveTimeout = RECEIVE_TIMEOUT;
				oClient.Client.SendTimeout = RECEIVE_TIMEOUT;
				oClient.Connect(new IPEndPoint(oAddress, NTP_PORT));
				oClient.Send(abyRequest, abyRequest.Length);

				// Receive throws a SocketException when the timeout passes without an answer.
				IPEndPoint oRemote = null;
				byte[] abyReply = oClient.Receive(ref oRemote);

				if (abyReply.Length < PACKET_LENGTH)
					throw new InvalidOperationException("The time server sent a short reply.");
				m_abyReply = abyReply;
			}
			finally
			{
				oClient.Close();
			}
		}

		/// <summary>
		/// Gets the time at which the server received the request, in local time like
		/// <see cref="DateTime.Now"/>.
		/// </summary>
		/// <exception cref="InvalidOperationException">No reply has been received.</exception>
		public DateTime ReceiveTimestamp
		{
			get
			{
				if (m_abyReply == null)
					throw new InvalidOperationException("No reply has been received from the time server.");

				return ReadTimestamp(m_abyReply, RECEIVE_TIMESTAMP_OFFSET).ToLocalTime();
			}
		}

		/// <summary>An address is used as it is; a name is resolved, and an IPv4 address is preferred.</summary>
		private static IPAddress ResolveHost(string strHost)
		{
			IPAddress oAddress;
			if (IPAddress.TryParse(strHost, out oAddress))
				return oAddress;

			IPAddress[] aoAddresses = Dns.GetHostEntry(strHost).AddressList;
			if (aoAddresses == null || aoAddresses.Length == 0)
				throw new SocketException((int)SocketError.HostNotFound);

			foreach (IPAddress oCandidate in aoAddresses)
			{
				if (oCandidate.AddressFamily == AddressFamily.InterNetwork)
					return oCandidate;
			}
			return aoAddresses[0];
		}

		/// <summary>
		/// Reads a 64-bit NTP timestamp: 32 bits of seconds and 32 bits of fraction, big-endian. A
		/// seconds value with the top bit clear is taken to be in era 1 (from 2036), as RFC 4330 says.
		/// </summary>
		private static DateTime ReadTimestamp(byte[] abyData, int iOffset)
		{
			uint uSeconds = ReadUInt32(abyData, iOffset);
			uint uFraction = ReadUInt32(abyData, iOffset + 4);

			DateTime dtEra = ((uSeconds & 0x80000000) != 0) ? m_dtEra0 : m_dtEra1;
			long lTicks = (long)uSeconds * TimeSpan.TicksPerSecond
				+ (long)(((ulong)uFraction * (ulong)TimeSpan.TicksPerSecond) >> 32);

			return dtEra.AddTicks(lTicks);
		}

		/// <summary>Writes a UTC time as a 64-bit NTP timestamp (era 0 before 2036, era 1 after).</summary>
		private static void WriteTimestamp(byte[] abyData, int iOffset, DateTime dtUtc)
		{
			DateTime dtEra = (dtUtc < m_dtEra1) ? m_dtEra0 : m_dtEra1;
			long lTicks = dtUtc.Ticks - dtEra.Ticks;

			uint uSeconds = (uint)(lTicks / TimeSpan.TicksPerSecond);
			uint uFraction = (uint)(((ulong)(lTicks % TimeSpan.TicksPerSecond) << 32) / (ulong)TimeSpan.TicksPerSecond);

			WriteUInt32(abyData, iOffset, uSeconds);
			WriteUInt32(abyData, iOffset + 4, uFraction);
		}

		private static uint ReadUInt32(byte[] abyData, int iOffset)
		{
			return ((uint)abyData[iOffset] << 24) | ((uint)abyData[iOffset + 1] << 16)
				| ((uint)abyData[iOffset + 2] << 8) | abyData[iOffset + 3];
		}

		private static void WriteUInt32(byte[] abyData, int iOffset, uint uValue)
		{
			abyData[iOffset] = (byte)(uValue >> 24);
			abyData[iOffset + 1] = (byte)(uValue >> 16);
			abyData[iOffset + 2] = (byte)(uValue >> 8);
			abyData[iOffset + 3] = (byte)uValue;
		}
	}
}
