// Stand-in for the PureMVC / LuaFramework core (IMessage, IView, Message, ControllerCommand, Facade,
// Controller): a plain stand-in written for this project, not the original framework.
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

namespace PureMVC.Interfaces
{
    public interface IMessage
    {
        string Name { get; }
        object Body { get; }
    }

    public interface IView
    {
        void OnMessage(IMessage message);
    }
}

namespace PureMVC.Patterns
{
    public class Message : IMessage
    {
        public Message(string name, object body = null)
        {
            Name = name;
            Body = body;
        }

        public string Name { get; private set; }
        public object Body { get; private set; }

        public override string ToString() => "Message " + Name + " (" + (Body ?? "null") + ")";
    }

    public class ControllerCommand
    {
        public virtual void Execute(IMessage message) { }
    }
}

// Commands by name, run on SendMessageCommand; managers are components on the "GameManager" object.
public class Facade
{
    private readonly Dictionary<string, List<Type>> m_Commands = new Dictionary<string, List<Type>>();
    private readonly Dictionary<string, object> m_Managers = new Dictionary<string, object>();

    protected Facade()
    {
        InitFramework();
    }

    protected virtual void InitFramework() { }

    public void RegisterCommand(string commandName, Type commandType)
    {
        if (!m_Commands.TryGetValue(commandName, out List<Type> types))
        {
            m_Commands[commandName] = types = new List<Type>();
        }
        types.Add(commandType);
    }

    public void RemoveCommand(string commandName) => m_Commands.Remove(commandName);

    public void RemoveMultiCommand(params string[] commandName) => Array.ForEach(commandName, RemoveCommand);

    public void SendMessageCommand(string message, object body = null)
    {
        Message msg = new Message(message, body);
        if (m_Commands.TryGetValue(message, out List<Type> types))
        {
            foreach (Type type in types.ToArray())
            {
                ((ControllerCommand)Activator.CreateInstance(type)).Execute(msg);
            }
        }
        Controller.Instance.Notify(msg);
    }

    public T AddManager<T>(string typeName) where T : Component
    {
        T existing = GetManager<T>(typeName);
        if (existing != null)
        {
            return existing;
        }
        GameObject host = GameObject.Find("GameManager");
        if (host == null)
        {
            throw new InvalidOperationException("AddManager " + typeName + ": no GameManager object in the scene");
        }
        T manager = host.AddComponent<T>();
        m_Managers[typeName] = manager;
        return manager;
    }

    public T GetManager<T>(string typeName) where T : class
    {
        if (!m_Managers.TryGetValue(typeName, out object manager))
        {
            return null;
        }
        if (manager is UnityEngine.Object unityObject && !unityObject)
        {
            return null;
        }
        return manager as T;
    }
}

// Views registered by message name; Facade.SendMessageCommand passes each message on to them.
public class Controller
{
    private static Controller s_Instance;
    private readonly Dictionary<string, List<IView>> m_Views = new Dictionary<string, List<IView>>();

    public static Controller Instance => s_Instance ?? (s_Instance = new Controller());

    public void RegisterViewCommand(IView view, string[] commandNames)
    {
        foreach (string name in commandNames)
        {
            if (!m_Views.TryGetValue(name, out List<IView> views))
            {
                m_Views[name] = views = new List<IView>();
            }
            if (!views.Contains(view))
            {
                views.Add(view);
            }
        }
    }

    public void RemoveViewCommand(IView view, string[] commandNames)
    {
        foreach (string name in commandNames)
        {
            if (m_Views.TryGetValue(name, out List<IView> views))
            {
                views.Remove(view);
            }
        }
    }

    internal void Notify(IMessage message)
    {
        if (m_Views.TryGetValue(message.Name, out List<IView> views))
        {
            foreach (IView view in views.ToArray())
            {
                view.OnMessage(message);
            }
        }
    }
}
