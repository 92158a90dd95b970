/*
 * Collects every Unity log message from construction on into an in-memory list and pushes each
 * formatted entry to the static OnAddMessage subscriber.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DRARITEC.Cubes.DebugConsole
{
    public class CubesLogHandler
    {
        public static Action<string> OnAddMessage;

        private List<string> _allMessage = new List<string>();
        
        public CubesLogHandler()
        {
            // Logged before subscribing, so this line itself is not captured.
            Debug.Log("Logget start");
            Application.logMessageReceived += ConsoleLog;
        }

        void ConsoleLog(string condition, string stackTrace, LogType type)
        {
            string date = $"[{DateTime.Now.ToString("d-MM HH:mm:ss")}] ";
            // Entry layout: timestamp, first letter of the log type (Error and Exception both give
            // E), message, then stack trace.
            var log = date + '[' + type.ToString()[0] + ']' + ' ' + condition + '\n' + stackTrace + '\n';
            _allMessage.Add(log);
            if(OnAddMessage != null)
                OnAddMessage(log);
        }

        public List<string> LogMessage
        {
            // Returns the live list, so holders see later entries too.
            get { return _allMessage; }
        }

        private void WriteToFile(string message)
        {
            string directory = Application.persistentDataPath;
            string fileName = DateTime.Now + ".txt";
            var path = $"{directory}/{fileName}";
        }
    }
}
