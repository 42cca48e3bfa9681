using System.Reflection;

[assembly: AssemblyTitle("PeekFolder")]
[assembly: AssemblyVersion("1.0.0.0")]
