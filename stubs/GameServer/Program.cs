// The game server's stand-in: see README.md.
using System;

namespace GameServer
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			Console.Error.WriteLine("The game server stand-in is not written yet.");
			return 1;
		}
	}
}
