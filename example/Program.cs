// Starts the game on the engine stand-in: the main menu first, then one command a line from
// standard input, each echoed before what it printed.
using System;
using System.Text;

Console.OutputEncoding = Encoding.UTF8;
Host host = Host.Start(Console.Out);
Console.WriteLine("Commands: " + Host.Commands);
host.Run("show");
string line;
while ((line = Console.ReadLine()) != null)
{
    if (line.Trim() == "") continue;
    Console.WriteLine("> " + line.Trim());
    host.Run(line);
}
