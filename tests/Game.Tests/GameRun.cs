using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	/// <summary>
	/// One run of the game as a person starts it: a fresh copy of the program (its own static
	/// state) in this process, booted with its own PlayerPrefs file and Android host file, driven
	/// by the player's typed commands.
	/// </summary>
	public sealed class GameRun : IDisposable
	{
		private readonly AssemblyLoadContext context;
		private readonly MethodInfo execute;
		private readonly StringBuilder errors = new StringBuilder();

		public string PrefsFile { get; }

		public GameRun(string host = null, string prefsFile = null)
		{
			PrefsFile = prefsFile ?? Path.GetTempFileName();
			if (prefsFile == null)
			{
				File.Delete(PrefsFile);
			}
			string hostFile = Path.GetTempFileName();
			File.WriteAllText(hostFile, host ?? "{}");
			Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", PrefsFile);
			Environment.SetEnvironmentVariable("ANDROID_HOST_FILE", hostFile);
			context = new AssemblyLoadContext("game", true);
			Assembly game = context.LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
			Type player = game.GetType("UnityEngine.Player");
			execute = player.GetMethod("Execute");
			Capture(() => player.GetMethod("Boot").Invoke(null, null));
		}

		public bool Ended { get; private set; }

		/// <summary>
		/// What the game wrote to standard error (Debug.Log, exceptions).
		/// </summary>
		public string Errors => errors.ToString();

		/// <summary>
		/// Types the commands, one a line, and returns what the program printed.
		/// </summary>
		public string Do(params string[] commands)
		{
			return Capture(() =>
			{
				foreach (string command in commands)
				{
					Ended = !(bool)execute.Invoke(null, new object[] { command }) || Ended;
				}
			});
		}

		public string Screen() => Do("screen");

		private string Capture(Action action)
		{
			TextWriter stdout = Console.Out;
			TextWriter stderr = Console.Error;
			var output = new StringWriter();
			var error = new StringWriter();
			Console.SetOut(output);
			Console.SetError(error);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(stdout);
				Console.SetError(stderr);
				errors.Append(error);
			}
			return output.ToString();
		}

		public void Dispose()
		{
			context.Unload();
		}
	}
}
