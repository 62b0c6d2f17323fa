// Stands in for UnityEngine.Analytics.Analytics: a custom event is printed instead of sent.
namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName)
		{
			Debug.Log("[analytics] " + customEventName);
		}
	}
}
