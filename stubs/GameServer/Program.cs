// Starts the game server's stand-in and passes each console line to it; see GameServer.cs.
using System;
using System.Threading;

GameServer server = new GameServer(Console.Out);
server.Start();
Console.WriteLine("Game server stand-in on port 12345. Type red|blue|all COMMAND, e.g. all SendRPSResult:RedWin");
for (string line; (line = Console.ReadLine()) != null;) server.Command(line);
Thread.Sleep(Timeout.Infinite);
