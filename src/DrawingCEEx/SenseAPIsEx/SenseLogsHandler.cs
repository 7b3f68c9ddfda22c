/*
 * AddLogEntry has an empty body, so its calls have no effect. The three public static group levels
 * all start at WarningAndError and can be reassigned by any caller.
 */
namespace DrawingCEEx.SenseAPIsEx
{
  public class SenseLogsHandler {
    public static void AddLogEntry(object sender, SenseLogsHandler.LogLevel level, string message) {
    }

    public static SenseLogsHandler.LogLevel LogLevelGroupDebug = SenseLogsHandler.LogLevel.WarningAndError;
    public static SenseLogsHandler.LogLevel LogLevelGroupWarning = SenseLogsHandler.LogLevel.WarningAndError;
    public static SenseLogsHandler.LogLevel LogLevelGroupError = SenseLogsHandler.LogLevel.WarningAndError;
    public enum LogLevel {
      None,
      All,
      Debug,
      Warning,
      Error,
      DebugAndWarning,
      DebugAndError,
      WarningAndError,
    }
  }
}
