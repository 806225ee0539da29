// Replacement of the UnityScript runtime's Extensions (UnityScript is not served here): the `length` of an array, as the decompiled code calls it.
using System;

namespace UnityScript.Lang
{
    public static class Extensions
    {
        public static int get_length(Array a) { return a.Length; }
    }
}
