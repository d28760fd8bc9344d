using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("ZALRELIN.Tests")]
