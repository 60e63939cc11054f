using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using com.torvinex.wolf.commands;
using com.torvinex.wolf.model;
using JsonFx.Json;
using UnityEngine;
using System.IO;
using com.torvinex.wolf.config;

/// <summary>
/// Singleton that sends error reports as newline-terminated JSON over TCP; the newest report is
/// also kept on disk so it can be resent after a crash.
/// </summary>
public class LogstashLogger : Loggable {
	
	/// <summary>
	/// The filename for the crashlog, in the repect to settings.persistentDataPath.
	/// Used to store crashes that are pending send to logstash, so that they can
	/// be resent on next app startup.
	/// </summary>
	private const string CRASH_LOG_FILE = "crashlog/crashlog.bytes";

	/// <summary>
	/// Singleton instance
	/// </summary>
	private static LogstashLogger _instance = null;
	/// <summary>
	/// When false, ErrorCh drops every error report before it is queued.
	/// </summary>
	public static bool SendOnError = true;
    
    /// <summary>
    /// Queue of messages to push to logstash, in json format.
    /// </summary>
    private Queue<byte[]> queuedMessages = new Queue<byte[]>();
    
    /// <summary>
    /// Guard so we're not doing several simultaneous sends
    /// </summary>
    private bool locked = false;
    

    private TcpClient sock = null;
    private Stream stream = null;
    private string crashlogFile = null;
    
    /// <summary>
    /// Server host to which logstash events are sent.
    /// 
    /// Remember to make sure code on live differs! 
    /// </summary>
    public int ServerPort = 9999;
	public string ServerHostname = "localhost";
	
	/// <summary>
	/// The last battleId, used for crash/error reports.
	/// </summary>
	private static string lastBattleId = null;
	
	
    
    /// <summary>
    /// Return singleton instance.
    /// </summary>
    public static LogstashLogger Instance
    {
        get
        {
            if (_instance == null)
                _instance = new LogstashLogger();
            return _instance;
        }
    }
    
    /// <summary>
    /// Private constructor reloads previous crashes so that they can be resent.
    /// </summary>
    private LogstashLogger() {
		try {
			var filename = GetCrashLogFilename();
			if(File.Exists(filename)) {
				var rawData = File.ReadAllBytes(filename);
				lock(queuedMessages) {
	                queuedMessages.Enqueue(rawData);
				}
			}
		} catch(Exception e) {
			Console.WriteLine("Failed to reload old crashlog: " + e);
		}
    }
    
    /// <summary>
    /// Sets the last battle identifier.
    /// </summary>
    /// <param name="battleId">Battle identifier. If null nothing happens.</param>
    public static void SetLastBattleId(string battleId) {
    	if(!string.IsNullOrEmpty(battleId)) {
    		lastBattleId = battleId;
    	}
    }
    

    /**
	 * Sends a message to our own logstash instance. Here the message is expected in string
	 * form and gets some tacked on fields like clide.
	 *     
	 * @deprecated HacK! Log format is garbagy! Fix setup and stuff
	 **/
	public void SendMessageWithJBLog(string messageStr, Dictionary<string, string> fields=null) {
		if(string.IsNullOrEmpty(messageStr)) {
			messageStr = string.Empty;
		}
		
		// The collated logs are always appended, so even an empty message produces a report.
		messageStr += "\n\n\n" + LogCollator.GetInstance().GetCollatedLogs(true);

		ReportLog(messageStr, fields);
	}
    
    
    /// <summary>
    /// Reports the log.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="fields">Fields.</param>
    public void ReportLog(string message, Dictionary<string, string> fields) {
		// A null fields dictionary is replaced; a dictionary passed in is changed in place.
		if(fields == null) fields = new Dictionary<string, string>();
		
		AddStandardFields(fields);
        Enqueue(message, fields);
        TrySend();
    }
    
    /// <summary>
    /// Gets the crash log filename.
    /// Calculates it on first invocation
    /// </summary>
    /// <returns>The crash log filename.</returns>
    private string GetCrashLogFilename() {
    	if(crashlogFile == null) {
    		crashlogFile = Path.Combine(Application.persistentDataPath, CRASH_LOG_FILE);
    		Directory.CreateDirectory(Path.GetDirectoryName(crashlogFile));
    	}
    	return crashlogFile;
    }
    
    /// <summary>
    /// Serializes the message and enqueues it for push.
    /// </summary>
    /// <param name="message">Message.</param>
    private void Enqueue(string messageStr, Dictionary<string, string> fields) {
        byte[] msg = null;
		try {
	        var data = new Dictionary<string, object> {
				{ "@message", messageStr },
				{ "@fields", fields }
			};
			
	        string json = JsonWriter.Serialize(data);
	        	
	        // The trailing newline ends each event, so events sent one after another on the stream
	        // stay separate.
	        msg = Encoding.UTF8.GetBytes(json + '\n');

	        lock(queuedMessages) {
	            queuedMessages.Enqueue(msg);
	        }
		} catch(Exception e) {
			UnityEngine.Debug.LogWarning("Failed to serialize log message: " + e);
			return;
		}
        
        // Write the serialized data to disk. If we crash before we're able
        // to send the log to logstash, we'll reload the logmessage on next app
        // start and attempt to send it.
        try {
        	var filename = GetCrashLogFilename();
			
        	// We'll just override the single log every time we create new messages
        	// while the client is alive.
        	File.WriteAllBytes(filename, msg);
        } catch(Exception e) {
        	UnityEngine.Debug.LogWarning("Failed to save crashlog: " + e);
        }
    }

    /// <summary>
    /// Sends an event to logstash
    /// </summary>
    private void TrySend() {		
        // The main thread and the socket callbacks both send, so the flag and the queue are read
        // under the queue's lock.
        lock(queuedMessages)
        try
        {
        	// Only one write or connect runs at a time; OnLogSent and OnInited clear the flag and
        	// start the next send.
        	if(!locked) {
        		locked = true;
        		// Make sure the connection is initiated for future pushes
        		// We don't want any IO related calls on the main thread (sync calls),
        		// which was causing an ANR on Android 5.
        		if (EnsureInited()) {
        			//Then dispatch stuff
        			//The thing is, when we init here we don't want to dispatch anything, simply init (avoid retard recursion)
		            if (queuedMessages.Count > 0)
		            {
		            	locked = true;
		                // The message leaves the queue in OnLogSent, once its write has ended.
		                var data = queuedMessages.Peek();
		
		                Logger.Log("Dispatching " + data.Length + " bytes to logstash");
		
		                if(stream != null) {
		                	stream.BeginWrite(data, 0, data.Length, OnLogSent, null);
		                }
		            }
		            else
		            {
		            	// An empty queue closes the socket, so the next report has to connect
		            	// again.
		            	CloseConnection(); 
		            }
        		}
            }
        } catch(Exception e) {
        	locked = false;
        	UnityEngine.Debug.LogWarning("Failed to send Logstash event: " + e);
        }
    }
    
    /// <summary>
    /// Raises the log sent event.
    /// Sends the next message _if_ there are any
    /// </summary>
    /// <param name="ar">Ar.</param>
    private void OnLogSent(IAsyncResult ar) {
    	Logger.Log("Log sent. completed=" + ar.IsCompleted);
    	// A failed write keeps its message queued, and the saved crashlog, for the next send.
    	try {
    		stream.EndWrite(ar);
    	} catch(Exception e) {
    		UnityEngine.Debug.LogWarning("Failed to send Logstash event: " + e.Message);
    		locked = false;
    		return;
    	}
    	lock(queuedMessages) {
    		queuedMessages.Dequeue();
    	}
    	
    	// Delete the saved crashlog. Remember that this is called async
    	// so its a possible race condition if another crash occurs
    	// at the same time, but we're okay with that.
    	var filename = GetCrashLogFilename();
    	if(File.Exists(filename)) {
    		File.Delete(filename);
    	}
    	
		locked = false;
        TrySend();
    }

    /// <summary>
    /// (re)initiates connection to logstash.
    /// </summary>
    private bool EnsureInited() {
		
		try
        {
			if (sock == null || sock.Client == null || !sock.Connected)
			{
				sock = new TcpClient();
				sock.BeginConnect(ServerHostname, ServerPort, OnInited, null);
				return false;
			}
			else {
				// Clearing the flag here lets the check on 377 pass again later, even when the
				// queue is empty.
				locked = false; // remember to unlock. not sure why this works.
				return true;
			}
        }
        catch (Exception e)
        {
	        locked = false;
	        UnityEngine.Debug.LogWarning("Failed to init logstash: " + e);
        }
		
        return false;
    }
    
    /// <summary>
    /// Raises the inited event. Gets the stream for use.
    /// An attempt is made at sending the first message 
    /// (for cases of newly initialized startup).
    /// </summary>
    /// <param name="ar">Ar.</param>
    private void OnInited(IAsyncResult ar) {
    		
		locked = false; // remember to unlock
		if (sock != null) {
			// EndConnect throws when the connection failed. The locked flag is already cleared
			// above, so the next report connects again; the failure is only logged here, as an
			// exception thrown from this callback would end the process.
			try {
				sock.EndConnect(ar);
			} catch(Exception e) {
				UnityEngine.Debug.LogWarning("Failed to init logstash: " + e.Message);
				return;
			}
			if(ar.IsCompleted) {
				stream = sock.GetStream();
				if(stream != null && sock != null) {
					TrySend(); // initiate sending queue
				}
			}
		}
    }
    
    
    /// <summary>
    /// Terminates current connection to logstash
    /// </summary>
	public void CloseConnection() {
		try{
			if(sock != null) {
				sock.Close();
			}
	    } catch(Exception) {
	    	
	    }
    }
    
    
    /// <summary>
    /// Adds a bunch of standard fields for use in incident reporting.
    /// Here we also catch exceptions and stuff just in case.
    /// </summary>
    private void AddStandardFields(Dictionary<string, string> fields) {
    	

		// Each getter runs inside its own try, so one failing field writes "ERROR: ..." instead of
		// dropping the whole report; null becomes "NULL".
		Action<string, Func<string>> addField = delegate(string name, Func<string> get) {
			string val;
			try {
    			val = get();
	    		if(val == null) {
	    			val = "NULL";
	    		}
	    	} catch(Exception e) {
	    		val = "ERROR: " + e.Message;
	    	}
	    	fields[name] = val;
		};
    	
    	Action<string, string> addStr = delegate(string name, string str) {
			string val;
			try {
    			val = str;
	    		if(val == null) {
	    			val = "NULL";
	    		}
	    	} catch(Exception e) {
	    		val = "ERROR: " + e.Message;
	    	}
	    	fields[name] = val;
		};
		
		
		

		try {
			var appEnv = AppConfig.Selected();
			if(appEnv != null) {
				fields["environment"] = appEnv.logEnv;
			} else {
				fields["environment"] = "unknown";
			}
		} catch(Exception) {
			fields["environment"] = "unknown";
		}
			
		if(Config.GameHandle.HasData) {
			addField("cmsVersion", () => Config.Shared.version);
		}
		if(Config.LangHandle.HasData) {
			addField("langVersion", () => Config.LangConfig.version);
		}
		
		addField("clientVersion", () => "0.20.0.8935");
		
		// The sessionStatus field records how far setup had got: no session, no profile, or has
		// profile.
		if(Session.Exists) {
			var profile = Session.Instance.Profile;
			
			if(profile != null) {
				addStr("sessionStatus", "has profile");
				addField("clide", () => profile.Clide);
				addField("name", () => profile.Name);
				addField("castleLevel", () => profile.CastleLevel.ToString());
				
				if(profile.Resources != null) {
					// Each resource type gets its own key, for example "resource" plus the type
					// key.
					foreach(var resource in profile.Resources.ResourcesByType) {
						addField("resource"+resource.Key, () => resource.Value.ToString());
					}
				}
			} else {
				addStr("sessionStatus", "no profile");
			}
			
		} else {
			addStr("sessionStatus", "no session");
		}

		addField("clientDate", () => DateTime.Now.ToString("O"));
		addField("clientUtcDate", () => DateTime.UtcNow.ToString("O"));
		addField("clientServerTime", () => ServerTime.Instance.GetCurrentTime().ToString("O"));
		addField("clientServerTimeOffset", () => ServerTime.Instance.serverTimeMsOffset.ToString());
		
		addField("deviceType", () => "" + SystemInfo.deviceType);
		addField("deviceModel", () => WolfDevice.Model);
		addField("deviceName", () => SystemInfo.deviceName);
		addField("deviceOS", () => SystemInfo.operatingSystem);
		
		addField("graphicsDeviceID", () => ""+SystemInfo.graphicsDeviceID);
		addField("graphicsDeviceName", () => SystemInfo.graphicsDeviceName);
		addField("graphicsDeviceVendor", () => SystemInfo.graphicsDeviceVendor);
		addField("graphicsDeviceVendorID", () => ""+SystemInfo.graphicsDeviceVendorID);
		
		addField("systemMemorySize", () => ""+SystemInfo.systemMemorySize);
		addField("graphicsMemorySize", () => ""+SystemInfo.graphicsMemorySize);

		if (lastBattleId != null) {
			addField("lastBattleId", () => lastBattleId);
		}
			
		// Session.Instance is used here with no Exists check, so any failure is caught and stored
		// as networkStatus.
		try {
			Session.Instance.Network.AddLogFields(fields);
		} catch(Exception e) {
			addStr("networkStatus", "Error: " + e);
		}
    }

	public void Init() {
		
		UnityEngine.Debug.LogWarning("Initializing LogstashLogger");
	}

	public void Log(params object[] objects) {
	}
	public void Debug(params object[] objects) {
	}

	public void Warn(params object[] objects) {
	}

	public void Info(params object[] objects) {
	}
	public static int LastErrorCode { get; private set; }

	public void Error(int errorCode, params object[] objects) {
		ErrorCh(null, errorCode, objects);
	}

	public void LogCh(string channel, params object[] objects) {
	}

	public void DebugCh(string channel, params object[] objects) {
	}

	public void InfoCh(string channel, params object[] objects) {
	}

	public void WarnCh(string channel, params object[] objects) {
	}

	public void ErrorCh(string channel, int errorCode, params object[] objects) {
		if (!SendOnError) {
			return;
		}

		var msg = string.Join(" ", Array.ConvertAll(objects, o => "" + o));

		if (WolfLogging.IsIgnoredError(msg)) {
			return;
		}

		// An error code of -1 means none was given, so a hash of the message text is used as the
		// code.
		errorCode = errorCode == -1 ? Logger.CreateErrorHash(msg) : errorCode;
		if (WolfLogging.IsIgnoredErrorCode(errorCode)) {
			return;
		}
		
		// Only reports that repeat back to back are skipped; codes A, B, A send three reports.
		if (LastErrorCode == errorCode) {
			// Avoid sending duplicate error reports for the same error code.
			return;
		}
		LastErrorCode = errorCode;
		
		var fields = new Dictionary<string, string> { { "errorCode", errorCode.ToString() } };
		if (channel != null) {
			fields["channel"] = channel;
		}
		SendMessageWithJBLog(msg + "\n\n", fields);
	}
}
