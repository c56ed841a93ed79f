/*
 * Writes log entries to the Unity console in debug builds and, outside the editor, to one file per
 * session in the persistent data folder. Each entry is timestamped, optionally followed by a stack
 * trace, and handed to a short-lived thread that adds it to a shared list under a mutex; a
 * background thread flushes that list to the file about once a second.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using System.IO;
using System.Threading;
using System.Linq;

public class Logger : Singleton<Logger>
{
	const string DATE_FORMAT = "[dd/MM/yy][HH:mm:ss:ff] ";
	readonly string LOG_PATH;
	readonly string DOCS_FOLDER;

	Mutex mutex;
	IList<string> logs;
	StringBuilder sb;

	bool stopWritingThread = false;

	public Logger()
	{
		mutex = new Mutex();
		sb = new StringBuilder();
		logs = new List<string>();
		DOCS_FOLDER = Application.persistentDataPath;
		// The file name is the start time in day_month_year-hour_minute_second form, so each run
		// gets its own file.
		LOG_PATH = DOCS_FOLDER + "/" + DateTime.Now.ToString("dd_MM_yy-HH_mm_ss") + ".log";
		if (Application.isEditor)
		{
			return;
		}
		Thread logger = new Thread(WriteLogs);
		logger.Name = "Logger_WriteLogs";
		logger.Start();
	}

	private void TeardownNetwork()
	{
	}

	#region public

	public void Log(LogTag tag, string msg, string stackTrace = null)
	{
		var totalMsg = string.Format("[{0}] {1}", tag.ToString(), msg);
		// The editor has no writer thread, so there the entry only goes to the console.
		if (stackTrace != null && !Application.isEditor)
		{
			Log(totalMsg, stackTrace);
		} else
		{
			Log(totalMsg);
		}
	}

	public void Log(string msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.Log(msg);
		}
		if (Application.isEditor)
		{
			return;
		}
		Log(msg, null);
	}

	public void LogError(string msg)
	{
		if (Debug.isDebugBuild)
		{
			Debug.LogError(msg);
		}
		if (Application.isEditor)
		{
			return;
		}
		Log(msg, StackTraceUtility.ExtractStackTrace());
	}

	public void LogError(LogTag tag, string msg)
	{
		var totalMsg = string.Format("[{0}] {1}", tag.ToString(), msg);
		if (Debug.isDebugBuild)
		{
			Debug.LogError(totalMsg);
		}
		if (Application.isEditor)
		{
			return;
		}
		Log(totalMsg, StackTraceUtility.ExtractStackTrace());
	}
		
	#endregion

	private void Log(string msg, string stackTrace)
	{
		sb.Remove(0, sb.Length);
		sb.Append(DateTime.Now.ToString(DATE_FORMAT));
		sb.AppendLine(msg);
		if (stackTrace != null)
		{
			sb.AppendLine(stackTrace);
		}
		var log = sb.ToString();

		// Adding from a separate thread keeps the caller from waiting while the writer holds the
		// mutex.
		Thread adding = new Thread(() =>
		{
			if (mutex.WaitOne())
			{
				logs.Add(log);
				mutex.ReleaseMutex();
			}
		});
		adding.Name = "Logger_AddLog";
		adding.Start();
	}

	void WriteLogs()
	{
		while (!stopWritingThread)
		{
			// Waits up to a second for the mutex; on timeout this pass is skipped and the loop
			// sleeps again.
			if (mutex.WaitOne(1000))
			{
				if (logs.Count > 0)
				{
					try
					{
						// The file is opened in append mode for each batch, and the list is
						// cleared only after every line is written; if writing throws, the entries
						// stay queued for the next pass.
						StreamWriter w = new StreamWriter(new FileStream(LOG_PATH, FileMode.Append));
						for (int i = 0; i < logs.Count; i++)
						{
							w.WriteLine(logs[i]);
						}
						logs.Clear();
						w.Close();
					} catch (Exception e)
					{
						Debug.Log("Exception writing logs to file " + e);
					}
				}
				mutex.ReleaseMutex();
			}
			Thread.Sleep(1000);
		}
	}
}
