// Stand-in for the InControl input library: the message its Logger hands to subscribers.
namespace InControl
{
	public enum LogMessageType { Info, Warning, Error }

	public struct LogMessage
	{
		public string text;
		public LogMessageType type;
	}
}
