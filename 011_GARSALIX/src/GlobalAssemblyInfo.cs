using System.Reflection;

[assembly: AssemblyVersion("5.1.2.19")]
