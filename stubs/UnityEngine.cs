// Stand-in for the Unity engine, which is not rebuilt: plain objects, an asset bundle that hands
// out empty assets by name, and UNet's writer and reader over a byte buffer.
using System;
using System.IO;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
    }

    public class MonoBehaviour : Object { }

    public class Sprite : Object { }

    public class AssetBundle : Object
    {
        public static AssetBundle LoadFromStream(Stream stream) => new AssetBundle();

        public T LoadAsset<T>(string name) where T : Object, new() => new T { name = name };
    }
}

namespace UnityEngine.Networking
{
    public static class NetworkServer
    {
        public static bool active;
    }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();

        public void Write(int value) => stream.Write(BitConverter.GetBytes(value), 0, 4);

        public byte[] ToArray() => stream.ToArray();
    }

    public class NetworkReader
    {
        readonly byte[] buffer;
        int position;

        public NetworkReader(byte[] buffer) { this.buffer = buffer; }

        public int ReadInt32()
        {
            int value = BitConverter.ToInt32(buffer, position);
            position += 4;
            return value;
        }
    }
}
