// Stand-in for the Unity engine (UnityEngine), which no package registry serves: only the members
// that RalneRex calls, so that its scripts build and run outside Unity.
using System;

namespace UnityEngine
{
    public class ScriptableObject
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
    }

    public static class Debug
    {
        public static void Log(string message)
        {
            Console.WriteLine(message);
        }
    }
}
