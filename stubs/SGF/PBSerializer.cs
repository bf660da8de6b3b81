// Stand-in for SGF's PBSerializer (Slicol Tang's SGF framework, not available here): protobuf serialization handed on to protobuf-net.
using System.IO;

namespace SGF
{
	public static class PBSerializer
	{
		public static byte[] NSerialize<T>(T obj)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				ProtoBuf.Serializer.Serialize(stream, obj);
				return stream.ToArray();
			}
		}

		public static T NDeserialize<T>(byte[] bytes)
		{
			using (MemoryStream stream = new MemoryStream(bytes))
			{
				return ProtoBuf.Serializer.Deserialize<T>(stream);
			}
		}
	}
}
