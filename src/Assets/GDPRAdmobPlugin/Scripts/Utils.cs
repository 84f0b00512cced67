/*
 * Logs plugin messages to the Unity console, the tag joined straight onto the text.
 */
using UnityEngine;

namespace AUP
{
    public static class Utils
    {
        //log a plugin message
        public static void Message(string tag, string message)
        {
            Debug.Log(tag + message);
        }
    }
}
