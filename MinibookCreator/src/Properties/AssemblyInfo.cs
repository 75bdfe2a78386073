using System.Reflection;
using System.Runtime.InteropServices;

// The version is written into every saved book and compared on opening: books saved by 1.0.5
// open without a question through the loader that reads their fonts and colours.
[assembly: AssemblyTitle("Mini-book Creator")]
[assembly: AssemblyDescription("Creates, saves and prints eight-page mini-books")]
[assembly: AssemblyProduct("Mini-book Creator")]
[assembly: AssemblyCompany("WellaDor")]
[assembly: AssemblyCopyright("")]
[assembly: ComVisible(false)]
[assembly: AssemblyVersion("1.0.5.0")]
[assembly: AssemblyFileVersion("1.0.5.0")]
