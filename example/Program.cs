// The program a user starts: it plays Unity's part, loading Home and then reading the player's
// commands from standard input (see README.md). Its first argument, if any, is the address of the
// score service.
using System;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		if (args.Length > 0) {
			PlayerPrefsManager.WSUrl = args[0];
		}
		Scenes.Register();
		Host.Load("Home");
		Player.Run(Console.In);
	}
}
