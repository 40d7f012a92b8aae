// Stand-in for Pack.dll, the add-on that DSD TCP (032_SDRSharpDSDtcp) requires beside the program
// (or in its Plugins folder) before it starts the decoder with the TCP feed. The plug-in only
// checks that the file is there and calls nothing in it, so this assembly holds no code.
using System.Reflection;

[assembly: AssemblyTitle("Pack")]
