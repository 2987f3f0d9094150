/*
 * Sends and receives UTF-16 text over UDP, optionally joined to a multicast group. The group
 * address and listener port are stored first. StartListener then opens a UdpClient on that port,
 * joins the group and starts a thread that loops on Receive and raises DataReceived for each
 * datagram. Disconnect closes the client and sets it to null, which also ends that loop. Send
 * opens a client bound to the local host's first address if none is open.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

namespace Cylarel.Chart.CF.Licensing
{
    public class UdpSocket
    {
        private DataReceivedEventHandler m_DataReceivedHandler;
        private UdpClient m_Socket;
        private IPAddress m_McastAddress;
        private int m_iListenerPort;

        private event DataReceivedEventHandler m_evtDataRecieved {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_DataReceivedHandler += value;
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_DataReceivedHandler -= value;
            }
        }

        public UdpSocket()
        {
            m_McastAddress = null;
        }

        /// <summary>
        /// Only resolves the group and records the port. No socket opens until StartListener or
        /// Send.
        /// </summary>
        public UdpSocket(string multicastGroup, int listenerPort)
        {
            if (!string.IsNullOrEmpty(multicastGroup))
                JoinMulticastGroup(multicastGroup);

            m_iListenerPort = listenerPort;
        }

        public event DataReceivedEventHandler DataReceived { add { this.m_DataReceivedHandler += value; }
            remove { m_DataReceivedHandler -= value; }
        }

        public void JoinMulticastGroup(string multicastGroup)
        {
            // An open socket is closed first, because the group is joined only when StartListener
            // creates the next socket.
            if (m_Socket != null)
                this.Disconnect();
            
            // Uses the first address that DNS returns for the name.
            m_McastAddress = Dns.GetHostEntry(multicastGroup).AddressList[0];
        }

        public void StartListener(int listenerPort)
        {
            if (m_Socket != null)
                this.Disconnect();

            // Only ports 1025 to 65535 replace the stored port. Anything else, such as the 0 from
            // the parameterless overload, keeps the port from the constructor, or 0 if none was
            // given.
            if (listenerPort > 1024 && listenerPort < 65536)
                m_iListenerPort = listenerPort;

            if (m_McastAddress != null)
            {
                m_Socket = new UdpClient(m_iListenerPort);
                m_Socket.JoinMulticastGroup(m_McastAddress);
            }
            else
                m_Socket = new UdpClient(m_iListenerPort);
            
            // DataReceived handlers run on this thread, not on the caller's.
            Thread th = new Thread(ListenerThread);
            th.Start();
        }

        public void StartListener()
        {
            StartListener(0);
        }

        public void StopListener()
        {
            this.Disconnect();
        }

        public void Disconnect()
        {
            try
            {
                // Any error while leaving the group is ignored. The finally block still closes the
                // client and clears the field.
                if (m_Socket != null && m_McastAddress != null)
                    m_Socket.DropMulticastGroup(m_McastAddress);
            }
            catch
            {
            }
            finally
            {
                if (m_Socket != null)
                    m_Socket.Close();
                m_Socket = null;
            }
            
        }

        public void Send(string dstHost, int dstPort, string data)
        {
            IPEndPoint targetEndPoint = new IPEndPoint(Dns.GetHostEntry(dstHost).AddressList[0], dstPort);
            this.Send(targetEndPoint, data);
        }

        public void Send(IPEndPoint targetEndPoint, string data)
        {
            // A socket opened here is bound to the local host's first address and the listener
            // port, and stays open for later sends and receives.
            IPEndPoint localEndPoint = new IPEndPoint(Dns.GetHostEntry(Dns.GetHostName()).AddressList[0], m_iListenerPort);
            if (m_Socket == null)
                m_Socket = new UdpClient(localEndPoint);

            // A port outside 0 to 65535 sends nothing and raises no error.
            if (targetEndPoint.Port >= 0 && targetEndPoint.Port < 65536)
            {
                // Encoding.Unicode is UTF-16 little-endian, which matches the decoding in Receive.
                byte[] dataBuffer = Encoding.Unicode.GetBytes(data);
                m_Socket.Send(dataBuffer, dataBuffer.Length, targetEndPoint);
            }
        }

        private void ListenerThread()
        {
            while (m_Socket != null)
            {
                Receive();
            }
        }

        public void Receive()
        {
            // Every exception is swallowed here. That includes the one raised when Disconnect
            // closes the socket during a blocking receive, so the listener loop only checks
            // m_Socket again.
            try
            {
                IPEndPoint targetEndPoint;

                // UdpClient.Receive overwrites this endpoint with the sender's, so the handler
                // sees the sender's address.
                if (m_McastAddress != null)
                    targetEndPoint = new IPEndPoint(m_McastAddress, m_iListenerPort);
                else
                    targetEndPoint = new IPEndPoint(IPAddress.Any, 0);
                
                byte[] dataBuffer = m_Socket.Receive(ref targetEndPoint);
                string data = Encoding.Unicode.GetString(dataBuffer, 0, dataBuffer.Length);

                if (m_DataReceivedHandler != null)
                {
                    DataReceivedEventArgs args = new DataReceivedEventArgs(data, targetEndPoint);
                    m_DataReceivedHandler(this, args);
                }
            }
            catch
            {
            }
        }

        public int ListenerPort { get => m_iListenerPort; }

        /// <summary>
        /// The finalizer closes the socket if the object is collected without StopListener having
        /// been called.
        /// </summary>
        ~UdpSocket()
        {
            this.StopListener();
        }
    }


    /// <summary>
    /// Carries one received datagram: the decoded text and the sender's endpoint.
    /// </summary>
    public class DataReceivedEventArgs : EventArgs
    {
        private string m_Data;
        private IPEndPoint m_Endpoint;

        public DataReceivedEventArgs(string data, IPEndPoint endPoint)
        {
            m_Data = data;
            m_Endpoint = endPoint;
        }    
        
        public string Data { get => m_Data; }
        public IPEndPoint EndPoint { get => m_Endpoint; }
    }
}
