/*
 * Routes events to handlers by integer id. Fire queues an event under a lock, and each frame
 * Update drains the queue and dispatches it through HandleEvent, while FireNow dispatches at once.
 * Each id maps to one multicast delegate; Subscribe adds a handler only if Check does not already
 * find it, and UnSubscribe removes it. The first instance to run Awake becomes main.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager : MonoBehaviour{
	private static EventManager _main;
	
	private readonly Queue<Event> m_Events;
	private readonly Dictionary<int, EventHandler<BaseEventArgs>> m_EventHandlers;

	private EventManager(){
		m_Events = new Queue<Event>();
		m_EventHandlers = new Dictionary<int, EventHandler<BaseEventArgs>>();
	}

	public static EventManager main
	{
		get{ return _main; }
	}
	
	private void Awake()
	{
		if(_main == null)
		{
			_main = this;
		}
	}

	private void Destroy()
	{
		if(_main == this)
		{
			_main = null;
		}
	}

	/// <summary>
	/// 当前事件队列中事件数量
	/// </summary>
	public int Count
	{
		get{ return m_Events.Count; }
	}

	/// <summary>
	/// 订阅事件
	/// </summary>
	public void Subscribe(int id, EventHandler<BaseEventArgs> handler)
	{
		// A null handler is ignored here, whereas UnSubscribe and Check throw on null.
		if(handler == null)
		{
			return;
		}

		EventHandler<BaseEventArgs> eventHandler = null;
		if(!m_EventHandlers.TryGetValue(id, out eventHandler))
		{
			m_EventHandlers[id] = handler;
		}
		else if(!Check(id, handler))
		{
			eventHandler += handler;
			m_EventHandlers[id] = eventHandler;
		}
	}

	/// <summary>
	/// 取消订阅
	/// </summary>
	public void UnSubscribe(int id, EventHandler<BaseEventArgs> handler)
	{
		if(handler == null)
		{
			throw new Exception("Event handler is invalid.");
		}

		if(m_EventHandlers.ContainsKey(id))
		{
			// Removing the last handler leaves the id mapped to null; HandleEvent and Check treat
			// that as no subscribers, and a later Subscribe combines onto null, which yields just
			// the new handler.
			m_EventHandlers[id] -= handler;
		}
	}

	// Update is called once per frame
	private void Update(){
		// Count is read again on each pass, so events fired by handlers during this loop are
		// handled in the same frame.
		while(m_Events.Count > 0)
		{
			Event e = null;
			lock(m_Events)
			{
				e = m_Events.Dequeue();
			}

			HandleEvent(e.Sender, e.EventArgs);
		} 
	}

	/// <summary>
	/// 将事件插入到事件队列末尾
	/// </summary>
	public void Fire(object sender, BaseEventArgs e)
	{
		Event eventNode = new Event(sender, e);
		lock(m_Events)
		{
			m_Events.Enqueue(eventNode);
		}
	}

	public void FireNow(object sender, BaseEventArgs e)
	{
		HandleEvent(sender, e);
	}

	private void HandleEvent(object sender, BaseEventArgs e)
	{
		EventHandler<BaseEventArgs> eventHandler = null;
		// An event whose id has no handler is dropped without notice.
		if(m_EventHandlers.TryGetValue(e.Id, out eventHandler))
		{
			if(eventHandler != null)
			{
				eventHandler(sender, e);
				return;
			}
		}
	}

	public bool Check(int id, EventHandler<BaseEventArgs> handler)
	{
		if(handler == null)
		{
			throw new Exception("Event Handler is invalid.");
		}

		EventHandler<BaseEventArgs> eventHandler = null;
		if(!m_EventHandlers.TryGetValue(id, out eventHandler))
		{
			return false;
		}

		if(eventHandler == null)
		{
			return false;
		}

		Delegate[] invocationList = eventHandler.GetInvocationList();
		foreach(var del in invocationList)
		{
			// Delegate equality compares both target object and method, so the same method on
			// another instance counts as a different handler.
			if(del == (Delegate)handler)
			{
				return true;
			}
		}

		return false;
	}

	private sealed class Event{
		private readonly object m_Sender;
		private readonly BaseEventArgs m_EventArgs;

		public Event(object sender, BaseEventArgs e)
		{
			m_Sender = sender;
			m_EventArgs = e;
		}

		public object Sender
		{
			get{ return m_Sender; }
		}

		public BaseEventArgs EventArgs
		{
			get{ return m_EventArgs; }
		}
	}
}
