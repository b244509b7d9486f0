// Stand-in for namespaces the game only names in a `using` (UniRx, RockVR.Utility, Magic.Sudoku): a plain
// stand-in written for this project. A namespace is only seen from another assembly when it holds a
// type, so each gets an internal marker class and nothing else.
namespace UniRx
{
    internal static class NamespaceMarker { }
}

namespace RockVR.Utility
{
    internal static class NamespaceMarker { }
}

namespace Magic.Sudoku
{
    internal static class NamespaceMarker { }
}
