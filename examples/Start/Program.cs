// The start: does Unity's part for the first scene (filled in by the start issue).
using System;

static class Program
{
    static void Main()
    {
        Console.WriteLine("WelbeVel start: the engine stand-in is not in yet.");
    }
}
