using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

// Each test begins at Home with no saved progress, a repeatable Random and a score service address
// where nothing answers.
public abstract class GameTest {
	protected GameTest() {
		PreviewLabs.PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(1);
		PlayerPrefsManager.WSUrl = "http://127.0.0.1:" + FreePort() + "/ws.php";
		Scenes.Register();
		Host.Load("Home");
	}

	// Types the player's commands and returns what the game printed, where no script may have thrown.
	protected static string Play(params string[] commands) {
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		foreach (string command in commands) {
			Player.Execute(command);
		}
		Xunit.Assert.DoesNotContain("Exception", output.ToString());
		return output.ToString();
	}

	protected static T Find<T>() where T : UnityEngine.Object {
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	protected static int FreePort() {
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
