// Not a stand-in: lets the host and the tests reach the stand-in's internal hooks (records, setters).
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Host")]
[assembly: InternalsVisibleTo("Game.Tests")]
