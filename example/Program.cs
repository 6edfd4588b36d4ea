// The start: does Unity's part for the game (see Host) and reads commands from standard input.
using System;

public static class Program
{
    public static void Main()
    {
        Host.Boot();
        string line;
        while ((line = Console.ReadLine()) != null && Host.Command(line, Console.Out)) { }
    }
}
