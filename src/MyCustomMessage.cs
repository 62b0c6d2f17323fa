using com.ootii.Messages;

/// <summary>
/// A message that carries a notification's text and its delay in seconds (TimeManager's reminder at quit,
/// heard by FpNotificationSCript.OnSetCustomNotification).
/// </summary>
public class MyCustomMessage : Message
{
	public string NotificationMessage;
	public float NotificationTime;

	public static MyCustomMessage Allocate()
	{
		return new MyCustomMessage();
	}
}
