// Stands in for the authoring editor's export: writes the sample game into the folder given.
using System;

if (args.Length < 1)
{
	Console.Error.WriteLine("usage: GameData <folder>");
	return 1;
}
Sample.Build().Write(args[0]);
return 0;
