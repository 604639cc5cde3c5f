// Starts the example host in the scene given as argument (default 1, the hangar) and runs the input script on stdin.
public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? int.Parse(args[0]) : 1);
        string line;
        while ((line = System.Console.ReadLine()) != null) Host.Execute(line);
    }
}
