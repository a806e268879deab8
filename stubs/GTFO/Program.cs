// Stand-in for the host: the game program. It loads the plugins beside it, starts the game and
// reads typed commands from standard input, one a line. Options: --custom DIR (the custom folder),
// --level FILE (the level file; level.json beside the program by default).
using System.Diagnostics;
using GTFO;

string customPath = null, levelFile = null;
for (var i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--custom")
        customPath = Path.GetFullPath(args[i + 1]);
    else if (args[i] == "--level")
        levelFile = Path.GetFullPath(args[i + 1]);
}

var game = Game.Start(AppContext.BaseDirectory, Process.GetCurrentProcess().ProcessName, customPath, levelFile);
string line;
while ((line = Console.ReadLine()) != null)
{
    Console.WriteLine($"> {line}");
    if (!game.Execute(line))
        break;
}
