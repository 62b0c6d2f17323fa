// Stands in for the ootii message dispatcher (com.ootii.Messages): a global bus of messages keyed by name,
// delivered at once or after a delay in game time. Written from its callers in src.
using System.Collections.Generic;
using UnityEngine;

namespace com.ootii.Messages
{
	public delegate void MessageHandler(IMessage rMessage);

	public interface IMessage
	{
		string Type { get; set; }
		object Sender { get; set; }
		object Data { get; set; }
		float Delay { get; set; }
	}

	public class Message : IMessage
	{
		public string Type { get; set; }
		public object Sender { get; set; }
		public object Data { get; set; }
		public float Delay { get; set; }
	}

	public static class MessageDispatcher
	{
		static readonly Dictionary<string, List<MessageHandler>> listeners = new Dictionary<string, List<MessageHandler>>();
		static readonly List<KeyValuePair<float, IMessage>> delayed = new List<KeyValuePair<float, IMessage>>();

		static MessageDispatcher()
		{
			Host.OnFrame += DeliverDue;
			Host.OnReset += () => { listeners.Clear(); delayed.Clear(); };
		}

		public static void AddListener(string rMessageType, MessageHandler rHandler, bool rImmediate)
		{
			if (!listeners.TryGetValue(rMessageType, out var list)) listeners[rMessageType] = list = new List<MessageHandler>();
			list.Add(rHandler);
		}

		public static void RemoveListener(string rMessageType, MessageHandler rHandler, bool rImmediate)
		{
			if (listeners.TryGetValue(rMessageType, out var list)) list.Remove(rHandler);
		}

		public static void SendMessage(object rSender, string rType, object rData, float rDelay)
		{
			SendMessage(new Message { Sender = rSender, Type = rType, Data = rData, Delay = rDelay });
		}

		public static void SendMessage(IMessage rMessage)
		{
			if (rMessage.Delay > 0) delayed.Add(new KeyValuePair<float, IMessage>(Time.time + rMessage.Delay, rMessage));
			else Deliver(rMessage);
		}

		static void Deliver(IMessage rMessage)
		{
			if (!listeners.TryGetValue(rMessage.Type, out var list)) return;
			foreach (var handler in list.ToArray()) handler(rMessage);
		}

		// Each frame, the messages whose time has come are delivered in the order they were sent; a handler's
		// exception is logged and the frame goes on, as when it is thrown from a script's Update.
		static void DeliverDue()
		{
			var due = delayed.FindAll(m => Time.time >= m.Key);
			delayed.RemoveAll(m => Time.time >= m.Key);
			foreach (var m in due)
			{
				try { Deliver(m.Value); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}
	}
}

// Only imported by src; a namespace without types is not seen from another assembly, hence the internal marker.
namespace com.ootii.Helpers
{
	internal static class NamespaceMarker { }
}
