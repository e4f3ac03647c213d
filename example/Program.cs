// Does the terminal's part, which is not to be had here: loads the plugin, keeps it loaded until
// Enter is pressed or standard input ends, then unloads it.
var plugin = new Plugin.EntryPoint();
System.Console.ReadLine();
plugin.Dispose();
