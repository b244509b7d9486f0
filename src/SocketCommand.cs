/*
 * Hands each socket message's command code and ByteBuffer to Util.CallMethod with the names
 * "Network" and "OnSocket"; a null body is skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;
using PureMVC.Patterns;

using LuaFramework;

public class SocketCommand : ControllerCommand 
{
    public SocketCommand()
    {
    }

    public override void Execute(IMessage message)
    {
        object data = message.Body;
        if (null == data) return;
        // The unboxing cast needs a body that is exactly KeyValuePair<int, ByteBuffer>, and the
        // switch below has only a default case.
        KeyValuePair<int, ByteBuffer> buffer = (KeyValuePair<int, ByteBuffer>)data;
        switch ((SocketClientCommands)buffer.Key)
        {
            default:
                Util.CallMethod("Network", "OnSocket", buffer.Key, buffer.Value);
            break;
        }
    }
}
