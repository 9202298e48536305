// Stand-in for Facebook.Unity.Example.LogView (Facebook SDK example scenes): the example log, kept in a list.
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity.Example
{
    public static class LogView
    {
        public static readonly List<string> Lines = new List<string>();

        static LogView()
        {
            Engine.Resetting += Lines.Clear;
        }

        public static void AddLog(string log)
        {
            Debug.Log(log);
            Lines.Add(log);
        }
    }
}
