/*
 * Static logging front end with the levels Verbose, Info, Warning, Error, Critical and LogAlways.
 * Each params overload builds its text with String.Format and forwards it, along with any
 * exception, to the single-message overload of the same level. Verbose then hands the text to
 * Unity's Debug.Log.
 */
using System;
using UnityEngine;

namespace VALMEBEX.Core.Diagnostics
{
    public static class FMLogger
    {
        public static void Verbose(string message)
        {
            // Unity records this as an ordinary log entry, not as a warning or an error.
            Debug.Log(message);
        }

        public static void Verbose(string messageFormat, params object[] args)
        {
            // Formatting happens before forwarding, so Verbose("hp {0}", 10) logs "hp 10". A
            // placeholder with no matching argument makes String.Format throw FormatException
            // here.
            FMLogger.Verbose(String.Format(messageFormat, args));
        }

        public static void Info(string message)
        {
        }

        public static void Info(string messageFormat, params object[] args)
        {			
			FMLogger.Info(String.Format(messageFormat, args));
		}

        public static void Warning(string message)
        {
        }

        public static void Warning(string messageFormat, params object[] args)
        {
			FMLogger.Warning(String.Format(messageFormat, args));
		}
    
        public static void Error(string message)
        {
        }

        public static void Error(string messageFormat, params object[] args)
        {
            FMLogger.Error(String.Format(messageFormat, args));
        }

        public static void Error(Exception e, string message)
        {
        }

        public static void Error(Exception e, string messageFormat, params object[] args)
        {
             // The exception passes through unchanged; only the message is formatted first.
             FMLogger.Error(e, String.Format(messageFormat, args));
        }

        public static void Critical(string message)
        {
        }

        public static void Critical(string messageFormat, params object[] args)
        {
		    FMLogger.Critical(String.Format(messageFormat, args));
		}

        public static void Critical(Exception e, string message)
        {
        }

        public static void Critical(Exception e, string messageFormat, params object[] args)
        {
			FMLogger.Critical(e, String.Format(messageFormat, args));
		}

        public static void LogAlways(string message)
        {
        }

        public static void LogAlways(string messageFormat, params object[] args)
        {
			FMLogger.LogAlways(String.Format(messageFormat, args));
		}

        public static void LogAlways(Exception e, string message)
        {
        }

        public static void LogAlways(Exception e, string messageFormat, params object[] args)
        {
			FMLogger.LogAlways(e, String.Format(messageFormat, args));
		}
    }
}
