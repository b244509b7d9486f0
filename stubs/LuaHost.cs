// Stand-in for the LuaFramework / LuaInterface host (Util.CallMethod, ByteBuffer): a plain stand-in written
// for this project. The game ships no Lua scripts, so a call into Lua is only logged and returns null.
using System.Linq;
using UnityEngine;

namespace LuaInterface
{
    // The game only imports this namespace; the marker makes it visible to other assemblies.
    internal static class NamespaceMarker { }
}

namespace LuaFramework
{
    public static class Util
    {
        public static object[] CallMethod(string module, string func, params object[] args)
        {
            string list = args == null ? "" : string.Join(", ", args.Select(a => a == null ? "null" : a.ToString()));
            Debug.Log("Lua " + module + "." + func + "(" + list + ")");
            return null;
        }
    }

    // A network buffer handed to Lua; the game only passes it along.
    public class ByteBuffer { }
}
