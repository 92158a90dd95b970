/*
 * Thin TCP client that speaks through BinaryWriter and BinaryReader over the connection's stream,
 * so strings travel with .NET's length prefix and UTF-8 body. Connect must succeed before any read
 * or write, because the reader and writer are created only after it connects.
 */
using System;
using System.IO;
using System.Net.Sockets;
using UnityEngine;

namespace DRARITEC.NetLog
{
    class SocketClient: IDisposable
    {
        private readonly string _host;
        private readonly int _port;
        private TcpClient _tcpClient;
        private Stream _stream;
        private BinaryReader _reader;
        private BinaryWriter _writer;

        public SocketClient(string host, int port)
        {
            _host = host;
            _port = port;
        }

        /// <summary>
        /// False until Connect has created the client.
        /// </summary>
        public bool Connected { get { return _tcpClient != null && _tcpClient.Connected; } }

        public void Dispose()
        {
            // Null checks let Dispose run on a client that never connected.
            if (_stream != null)
                _stream.Dispose();
            if (_tcpClient != null)
                _tcpClient.Close();
        }

        public bool Connect() 
        {
            Debug.Log("Connecting...");
            Debug.LogFormat("Address: {0}:{1}", _host, _port);

            _tcpClient = new TcpClient();
            // The connect is started asynchronously so the wait below can cap it at one second.
            var result = _tcpClient.BeginConnect(_host, _port, null, null);

            // Wait for 1 second
            if (!result.AsyncWaitHandle.WaitOne(TimeSpan.FromSeconds(1)))
            {
                // A timeout throws rather than returning false; the method returns true or throws.
                throw new TimeoutException("Failed to connect");
            }
            // EndConnect rethrows any connect error, such as a refused connection.
            _tcpClient.EndConnect(result);
            _stream = _tcpClient.GetStream();
            // Reader and writer share one stream, so reads and writes go over the same socket.
            _reader = new BinaryReader(_stream);
            _writer = new BinaryWriter(_stream);

            Debug.Log("Connection succeeded");
            return true;
        }

        public void WriteInt32(int n)
        {
            try
            {
                _writer.Write(n);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // Socket errors are logged with the connection state and rethrown; the other write
                // methods follow the same pattern.
                Debug.LogWarning(e);
                Debug.Log ("Connected: " + Connected);
                throw;
            }
        }

        public void WriteString(string str)
        {
            try
            {
                _writer.Write(str);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.LogWarning (e);
                Debug.Log ("Connected: " + Connected);
                throw;
            }
        }

        public void WriteByte(byte b)
        {
            try
            {
                _writer.Write(b);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                Debug.LogWarning (e);
                Debug.Log ("Connected: " + Connected);
                throw;
            }
        }

        public string ReadString()
        {
            // Reads block until the whole value has arrived.
            return _reader.ReadString();
        }

        public int ReadInt32()
        {
            return _reader.ReadInt32();
        }

        public byte ReadByte()
        {
            return _reader.ReadByte();
        }

        public void Flush()
        {
            _writer.Flush();
        }
    }
}
