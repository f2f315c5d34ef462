/*
 * Thin wrappers that forward a message, at a fixed BepInEx log level, to the plugin's shared
 * logger.
 */
using BepInEx.Logging;


namespace NicheTweaks.Utils;


/// Shorthand logging functions to remove some of the unnecessary Plugin.mls clutter.
internal static class Log {
  internal static void Debug(string message) => Write(LogLevel.Debug, message);
  internal static void Info(string message) => Write(LogLevel.Info, message);
  internal static void Warn(string message) => Write(LogLevel.Warning, message);
  internal static void Error(string message) => Write(LogLevel.Error, message);
  internal static void Fatal(string message) => Write(LogLevel.Fatal, message);


  private static void Write(LogLevel logLevel, string message) {
    // Messages sent before Plugin.mls is assigned are dropped silently.
    if (Plugin.mls == null) return;
    Plugin.mls.Log(logLevel, message);
  }
}
