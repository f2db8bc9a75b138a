/*
 * Writes log messages to the Unity console, to a timestamped text file under the persistent data
 * path, and to a remote log URL. The constructor opens the file writer, and every public Log
 * overload funnels into the private Log, which writes one line, flushes it and starts the WebLog
 * coroutine on the master agent.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.IO;
using DG.Tweening;
using Com.Selreria.Casino.Common;
using Com.Selreria.Casino.Agent;


namespace Com.Selreria.Casino.Agent
{
	public class LoggingAgent : AbstractAgent
	{
		public LoggingAgent(MasterAgent masterAgent) : base(masterAgent)
		{
			// Opens the writer up front; while it is null, the private Log returns without logging
			// anywhere.
			ResetFileStream ();
		}

		private StreamWriter fileWriter;
		private readonly string directoryPath = Application.persistentDataPath + "/log";

		private string FullPath
		{
			get{ 
				// The name is rebuilt on each read, so two opens within the same second share one
				// file, and the writer appends to it.
				return directoryPath + "/log_" + DateTime.Now.ToString ("yyMMdd_HHmmss") + ".txt";
			}
		}

		private void ResetFileStream()
		{
			// Closes any earlier writer before a new one replaces it.
			if (fileWriter != null) {
				fileWriter.Close ();
				fileWriter = null;
			}
			if (!Directory.Exists (directoryPath)) {
				Directory.CreateDirectory (directoryPath);
			}

			fileWriter = new StreamWriter (FullPath, true);
		}

		public void Log(string message)
		{
			Log (null, message, true, LogType.Log);
		}

		public void Log(string message, bool isWrite)
		{
			Log (null, message, true, LogType.Log, isWrite);
		}

		public void Log (Type type, string message)
		{
			Log (type, message, true, LogType.Log);
		}

		public void Log(LogType type, string message)
		{
			Log (null, message, true, type);
		}

        private void Log(Type type, string message, bool chk, LogType logType, bool isWrite = false)
        {
            if (fileWriter == null)
                return;


            Debug.Log("메세지 : " + message);
            if (fileWriter != null)
            {
                // Typed messages get the type name as a prefix; untyped ones also go to the
                // Pontoon scene's log text.
                if (type != null)
                {
                    fileWriter.WriteLine(type.Name + " " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + message);
                }
                else
                {
                    if(SceneManager.GetActiveScene().name == "Pontoon")
                    {
                        PGameAgent.Instance.Log_Text.text = message;
                    }
                    fileWriter.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + message);
                }
                // Flushing after each line puts the message on disk immediately.
                fileWriter.Flush();
                Master.StartCoroutine(WebLog(message));
            }
            
        }

        private IEnumerator WebLog(string message)
        {
            WWWForm wForm = new WWWForm();
            wForm.AddField("userId", UserInfo.userId.ToString());
            wForm.AddField("message", message);

            // The coroutine starts the form post, then ends after yielding a single frame.
            WWW www = new WWW(Global.LOG_URL, wForm);

            yield return null;
        }
	}

}
