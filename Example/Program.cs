using System;
using Example;

// Starts the game as the engine's player would and reads one command a line from standard input:
// wait SECONDS | draw X1 Y1 X2 Y2 ... | click NAME [N] | look | pause | resume | quit
string eventsUrl = "http://127.0.0.1:5080/";
int? seed = null;
for (int i = 0; i + 1 < args.Length; i += 2)
{
    if (args[i] == "--events")
        eventsUrl = args[i + 1];
    else if (args[i] == "--seed")
        seed = int.Parse(args[i + 1]);
}

var host = new Host(Console.Out);
host.Start(eventsUrl, seed);
string line;
while ((line = Console.ReadLine()) != null)
{
    if (!host.Run(line))
        return;
}
host.Run("quit");
