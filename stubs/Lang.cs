// A plain stand-in for the engine's script languages (Unity 4): Boo.Lang, which four scripts only import,
// and the UnityScript extension that gives an array's length.
using System;

namespace Boo.Lang
{
    // Holds the namespace: the scripts take nothing from it.
    internal static class Imported { }
}

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(Array a) => a.Length;
    }
}
