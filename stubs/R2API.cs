// Stand-in for R2API's networking. This one machine is the host and its own client: Send writes a
// message, reads it back into a new message of its registered type and calls its OnReceived. A
// type that was never registered is not delivered.
using System;
using System.Collections.Generic;
using R2API.Networking.Interfaces;
using UnityEngine.Networking;

namespace R2API.Networking
{
    public enum NetworkDestination : byte { Clients = 1, Server = 2 }

    public static class NetworkingAPI
    {
        public const string PluginGUID = "com.bepis.r2api.networking";

        internal static readonly HashSet<Type> messageTypes = new HashSet<Type>();

        public static void RegisterMessageType<TMessage>() where TMessage : INetMessage, new()
        {
            messageTypes.Add(typeof(TMessage));
        }
    }
}

namespace R2API.Networking.Interfaces
{
    public interface INetMessage
    {
        void Serialize(NetworkWriter writer);
        void Deserialize(NetworkReader reader);
        void OnReceived();
    }

    public static class NetMessageExtensions
    {
        public static void Send(this INetMessage message, NetworkDestination destination)
        {
            if (!NetworkingAPI.messageTypes.Contains(message.GetType())) return;
            var writer = new NetworkWriter();
            message.Serialize(writer);
            var received = (INetMessage)Activator.CreateInstance(message.GetType());
            received.Deserialize(new NetworkReader(writer.ToArray()));
            received.OnReceived();
        }
    }
}
