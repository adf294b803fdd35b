// Stand-in for the game's server: `dotnet run --project stubs/Server -- <port>` serves http://127.0.0.1:<port> until stopped.
var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
var app = StandInServer.GameServer.Start(port);
Console.WriteLine($"Stand-in game server listening on http://127.0.0.1:{port}");
app.WaitForShutdown();
