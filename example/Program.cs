using System;

namespace Example
{
	/// <summary>
	/// Reads typed lines and prints what the screen shows after each, or the error a line ran into.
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
				try
				{
					Console.Write(host.Line(line));
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.GetBaseException().Message);
				}
			}
		}
	}
}
