// Stands in for UnityEngine.Events: UnityAction and UnityEvent (the type of Button.onClick).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }
		public void RemoveAllListeners() { calls.Clear(); }

		public void Invoke()
		{
			foreach (var call in calls.ToArray()) call();
		}
	}
}
