using System;

namespace Example
{
	/// <summary>
	/// Reads typed lines and prints what the screen shows after each.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			Host host = new Host();
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				Console.WriteLine("> " + line);
				Console.Write(host.Line(line));
			}
		}
	}
}
