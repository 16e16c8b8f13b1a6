// Plays the arena scene from the command line: `dotnet run --project example -- vs` (or score), then one
// action a line on standard input until it ends (see Arena.Do and the README).
public static class Program
{
    public static void Main(string[] args)
    {
        Arena.Open(args.Length > 0 ? args[0] : "vs");
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            var screen = Arena.Do(line);
            if (screen != null) System.Console.WriteLine(screen);
        }
    }
}
