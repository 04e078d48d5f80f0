// Stands in for ExitGames' Photon client library (namespace ExitGames.Client.Photon) as the game's files use it:
// Hashtable (player and room properties; a missing key reads as null), ConnectionProtocol, DebugLevel and
// PhotonPeer.RegisterType. A registered type is written with its serialize method and read back with its deserialize
// method whenever a value crosses the in-process "wire" (chat messages), as Photon does over the network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		public Hashtable() { }
		public Hashtable(IDictionary<object, object> from) : base(from) { }

		public new object this[object key]
		{
			get { object value; return key != null && TryGetValue(key, out value) ? value : null; }
			set { base[key] = value; }
		}

		// Sets each key of the given table, removing the keys set to null (Photon's property update).
		internal void Merge(Hashtable changes)
		{
			foreach (var pair in changes.ToList())
			{
				if (pair.Value == null) Remove(pair.Key);
				else this[pair.Key] = pair.Value;
			}
		}
	}

	public enum ConnectionProtocol : byte { Udp = 0, Tcp = 1 }

	public enum DebugLevel : byte { OFF = 0, ERROR = 1, WARNING = 2, INFO = 3, ALL = 5 }

	public delegate byte[] SerializeMethod(object customObject);
	public delegate object DeserializeMethod(byte[] serializedCustomObject);

	public class PhotonPeer
	{
		class CustomType { public byte Code; public SerializeMethod Write; public DeserializeMethod Read; }
		class Written { public CustomType Type; public byte[] Bytes; }

		static readonly Dictionary<Type, CustomType> customTypes = new Dictionary<Type, CustomType>();

		// A type or code can be registered once; later calls return false.
		public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
		{
			if (customType == null || serializeMethod == null || constructor == null) return false;
			if (customTypes.ContainsKey(customType) || customTypes.Values.Any(t => t.Code == code)) return false;
			customTypes[customType] = new CustomType { Code = code, Write = serializeMethod, Read = constructor };
			return true;
		}

		// The sent form of a value: registered types as their bytes, tables and arrays element by element.
		internal static object Write(object value)
		{
			CustomType type;
			if (value == null) return null;
			if (customTypes.TryGetValue(value.GetType(), out type)) return new Written { Type = type, Bytes = type.Write(value) };
			var table = value as Hashtable;
			if (table != null) return new Hashtable(table.ToDictionary(p => p.Key, p => Write(p.Value)));
			var array = value as object[];
			return array != null ? array.Select(Write).ToArray() : value;
		}

		// A new object read back from the sent form, as a receiving client gets it.
		internal static object Read(object sent)
		{
			var written = sent as Written;
			if (written != null) return written.Type.Read((byte[])written.Bytes.Clone());
			var table = sent as Hashtable;
			if (table != null) return new Hashtable(table.ToDictionary(p => p.Key, p => Read(p.Value)));
			var array = sent as object[];
			return array != null ? array.Select(Read).ToArray() : sent;
		}
	}
}
