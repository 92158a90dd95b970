/*
 * Streams Unity log messages to a TCP log server. Awake connects and sends a handshake, and it
 * subscribes to the log callback only if the server answers "ready". Messages are buffered as they
 * arrive and sent in Update, each string flushed on its own. A connect or handshake failure leaves
 * the client null, which makes Update a no-op, and an IO error while sending disconnects with no
 * reconnect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.NetLog
{
    public class NetLogger : MonoBehaviour
    {
        private SocketClient _client;
        [SerializeField]
        string _host = "localhost";
        [SerializeField]
        int _port = 9000;
        [SerializeField]
        bool _sendCallStack = true;

        private List<string> _logStrings = new List<string>();

        public void Awake()
        {
            // The object survives scene loads, so one connection serves the whole session.
            DontDestroyOnLoad(gameObject);

            _client = new SocketClient(_host, _port);
            try
            {
                // Connect throws on timeout or refusal; any exception drops the client and skips
                // the handshake and subscription.
                _client.Connect();
            }
            catch (Exception e)
            {
                Debug.LogWarning("Can't connect to " + _host + ":" + _port + " : " + e);
                _client = null;
                return;
            }

            if (!SayHello())
            {
                try
                {
                    _client.Dispose();
                }
                catch
                {
                }
                _client = null;
                return;
            }
            
            // Subscribed last, so nothing is buffered unless the handshake succeeded.
            Application.logMessageReceived += ConsoleLog;
        }

        public void OnDestroy()
        {
            Disconnect();
        }

        private bool SayHello()
        {
            try
            {
                // Handshake: "hello", app identifier, version, device name, model and type, then
                // two scene fields sent as "none"; the reply is read synchronously, so Awake waits
                // for the server's answer.
                _client.WriteString("hello");
                _client.WriteString(Application.identifier);
                _client.WriteString(Application.version);
                _client.WriteString(SystemInfo.deviceName);
                _client.WriteString(SystemInfo.deviceModel);
                _client.WriteString(SystemInfo.deviceType.ToString());
                string sceneName = "none";
                string sceneGUID = "none";
                _client.WriteString(sceneName);
                _client.WriteString(sceneGUID);
                _client.Flush();
                return _client.ReadString() == "ready";
            }
            catch (System.IO.IOException)
            {
                // Only IO errors count as a failed handshake; other exceptions propagate out of
                // Awake.
                return false;
            }
        }

        public void Update()
        {
            if (_client == null) return;
            foreach (var log in _logStrings)
            {
                try
                {
                    _client.WriteString(log);
                    _client.Flush();
                }
                catch (System.IO.IOException)
                {
                    // An IO error closes the connection and stops the loop; unsent entries are
                    // cleared along with the sent ones below.
                    Disconnect();
                    break;
                }
            }
            _logStrings.Clear();
        }

        private void Disconnect()
        {
            // Unsubscribes first so no entries are buffered once the connection is gone.
            Application.logMessageReceived -= ConsoleLog;
            try
            {
                if (_client != null)
                    _client.Dispose();
            }
            catch
            {
            }
            _client = null;
        }

        private void ConsoleLog(string logString, string stackTrace, LogType type)
        {
            if (_sendCallStack)
            {
                // Entries read "[W] text", followed by a newline and the stack trace when
                // _sendCallStack is set.
                _logStrings.Add("[" + type.ToString()[0] + "] " + logString + "\n" + stackTrace);
            }
            else
                _logStrings.Add("[" + type.ToString()[0] + "] " + logString);
        }
    }
}
