/*
 * Forwards log text to any handlers subscribed to the static OnLogMessage event, as info, warning
 * or error; with no subscriber, a call builds no message.
 */
namespace InControl
{
	public class Logger
	{
		public delegate void LogMessageHandler( LogMessage message );

		public static event LogMessageHandler OnLogMessage;


		public static void LogInfo( string text )
		{
			if (OnLogMessage != null)
			{
				// Leaves type unset, so the message carries LogMessageType's default value.
				var logMessage = new LogMessage 
				{ 
					text = text
				};
				
				OnLogMessage.Invoke( logMessage );
			}
		}

		public static void LogWarning( string text )
		{
			if (OnLogMessage != null)
			{
				var logMessage = new LogMessage 
				{ 
					text = text, 
					type = LogMessageType.Warning 
				};
				
				OnLogMessage.Invoke( logMessage );
			}
		}

		public static void LogError( string text )
		{
			if (OnLogMessage != null)
			{
				var logMessage = new LogMessage 
				{ 
					text = text, 
					type = LogMessageType.Error 
				};
				
				OnLogMessage.Invoke( logMessage );
			}
		}
	}
}
