using System.Reflection;
using System.Runtime.CompilerServices;

// Application.CompanyName/ProductName/ProductVersion name the program's folders and show in About.
[assembly: AssemblyTitle("TunesGo")]
[assembly: AssemblyProduct("TunesGo")]
[assembly: AssemblyCompany("Syromex")]
[assembly: AssemblyCopyright("Copyright © 2020 Syromex Software Co., Ltd.")]
[assembly: AssemblyVersion("9.9.6.40")]
[assembly: InternalsVisibleTo("ZALRELIN.Tests")]
