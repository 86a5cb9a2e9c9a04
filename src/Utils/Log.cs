/*
 * Writes messages to Unity's default logger with a category tag. Each formatted overload runs
 * string.Format on one to four arguments and passes the result to the plain overload of the same
 * level. That way the tag and output format are applied in one place per level. General puts the
 * tag into the message text, while Warning and Error pass it as the logger's separate tag
 * argument; both end up as "tag: text".
 */
using System;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Category tag; its enum name is what appears in the output.
    /// </summary>
    public enum DebugLogType
    {
        General,
        Game
    }
    
    public static class Log
    {
        /// <summary>
        /// Captured once when the class initializes; every call goes through this instance.
        /// </summary>
        private static readonly ILogger Logger = Debug.unityLogger;

        public static void General(string text, DebugLogType type = DebugLogType.General)
        {
            // Example: General("Ready", DebugLogType.Game) logs "Game: Ready".
            Logger.Log($"{type}: {text}");
        }
        
        /// <summary>
        /// A call such as General("x", DebugLogType.Game) binds to the overload above, not this
        /// one, because an exact enum match beats boxing to object.
        /// </summary>
        public static void General(string text, object obj1, DebugLogType type = DebugLogType.General)
        {
            // A malformed format string, or one with more placeholders than arguments, makes
            // string.Format throw a FormatException before anything is logged.
            string formattedString = string.Format(text, obj1);
            General(formattedString, type);
        }
        
        public static void General(string text, object obj1, object obj2, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2);
            General(formattedString, type);
        }
        
        public static void General(string text, object obj1, object obj2, object obj3, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3);
            General(formattedString, type);
        }
        
        public static void General(string text, object obj1, object obj2, object obj3, object obj4, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3, obj4);
            General(formattedString, type);
        }
        
        public static void Warning(string text, DebugLogType type = DebugLogType.General)
        {
            // ILogger.LogWarning(tag, message) prints the tag and the message separated by a
            // colon, matching General's "General: text" layout.
            Logger.LogWarning(type.ToString(), text);
        }
        
        public static void Warning(string text, object obj1, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1);
            Warning(formattedString, type);
        }
        
        public static void Warning(string text, object obj1, object obj2, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2);
            Warning(formattedString, type);
        }
        
        public static void Warning(string text, object obj1, object obj2, object obj3, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3);
            Warning(formattedString, type);
        }
        
        public static void Warning(string text, object obj1, object obj2, object obj3, object obj4, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3, obj4);
            Warning(formattedString, type);
        }
        
        public static void Error(string text, DebugLogType type = DebugLogType.General)
        {
            // Same tag handling as Warning, logged at error level.
            Logger.LogError(type.ToString(), text);
        }
        
        public static void Error(string text, object obj1, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1);
            Error(formattedString, type);
        }
        
        public static void Error(string text, object obj1, object obj2, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2);
            Error(formattedString, type);
        }
        
        public static void Error(string text, object obj1, object obj2, object obj3, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3);
            Error(formattedString, type);
        }
        
        public static void Error(string text, object obj1, object obj2, object obj3, object obj4, DebugLogType type = DebugLogType.General)
        {
            string formattedString = string.Format(text, obj1, obj2, obj3, obj4);
            Error(formattedString, type);
        }

        public static void Exception(Exception e)
        {
            // Passes the exception through with no tag, so Unity logs it with its stack trace.
            Logger.LogException(e);
        }
    }
}
