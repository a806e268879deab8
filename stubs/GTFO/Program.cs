// Stand-in for the host: the game program. It loads the plugins beside it, starts the game and
// reads typed commands from standard input, one a line.
using System.Diagnostics;
using GTFO;

var game = Game.Start(AppContext.BaseDirectory, Process.GetCurrentProcess().ProcessName);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine($"> {line}");
    if (!game.Execute(line))
        break;
}
