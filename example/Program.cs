using System;
using System.IO;

// dotnet run --project example -- <script>   (or the commands on standard input)
public static class Program
{
	public static void Main(string[] args)
	{
		GameStart start = new GameStart(Console.WriteLine);
		TextReader script = args.Length > 0 ? File.OpenText(args[0]) : Console.In;
		string line;
		while ((line = script.ReadLine()) != null)
		{
			start.Run(line);
		}
		// The end of the script: the player leaves the app.
		start.Run("pause");
	}
}
