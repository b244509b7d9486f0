/*
 * Reads the message body as a MsgInfo; any other body type makes the cast throw, while a null body
 * passes.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using FruitGarden;
using LuaInterface;
using LuaFramework;

public class SDKCallCommand : ControllerCommand 
{
    public SDKCallCommand()
    {
    }

    public override void Execute(IMessage message)
    {
        var param = (MsgInfo)message.Body;
    }
}
