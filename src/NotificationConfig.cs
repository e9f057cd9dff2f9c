using System;

/// <summary>
/// One local notification to schedule: when it fires and its text.
/// </summary>
public class NotificationConfig {
	public DateTime Time;
	public string Message;
}
