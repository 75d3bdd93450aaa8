// The program: does the engine's part — builds the scenes, runs 30 frames a second and takes typed commands.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;

var driver = new Driver(Console.Out);
driver.Start(args.Length > 0 ? args[0] : null);
var commands = new BlockingCollection<string>();
new Thread(() =>
{
    string line;
    while ((line = Console.ReadLine()) != null) commands.Add(line);
    commands.CompleteAdding();
}) { IsBackground = true }.Start();

var clock = Stopwatch.StartNew();
long ticks = 0;
while (driver.Tick())
{
    ticks++;
    long ahead;
    do
    {
        ahead = ticks * 1000 / 30 - clock.ElapsedMilliseconds;
        if (commands.TryTake(out string command, (int)Math.Max(0, ahead)))
        {
            if (!driver.Execute(command)) return;
        }
        else if (commands.IsCompleted) return;
    } while (ahead > 0);
}
