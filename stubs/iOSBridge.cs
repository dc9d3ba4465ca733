// Stand-in for the game's native iOS bridge: iCloud's key-value store (a server) is kept as a JSON object of
// strings in the file cloudFile (the host's --cloud FILE; null keeps it in memory), and the device's speech is reported.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class iOSBridge
{
	public static string cloudFile;
	static Dictionary<string, string> values = new Dictionary<string, string> ();

	static void Read ()
	{
		if (cloudFile != null)
			values = (File.Exists (cloudFile) ? JsonConvert.DeserializeObject<Dictionary<string, string>> (File.ReadAllText (cloudFile)) : null) ?? new Dictionary<string, string> ();
	}

	public static void iCloudInitialise ()
	{
		Read ();
	}

	public static void iCloudSetSaveString (string key, string value)
	{
		Read ();
		values[key] = value;
		if (cloudFile != null)
			File.WriteAllText (cloudFile, JsonConvert.SerializeObject (values, Formatting.Indented));
	}

	public static string iCloudGetSaveString (string key)
	{
		Read ();
		string value;
		return values.TryGetValue (key, out value) ? value : null;
	}

	public static void speak (string text, string code)
	{
		Engine.Report ("say: " + text + " [" + code + "]");
	}
}
