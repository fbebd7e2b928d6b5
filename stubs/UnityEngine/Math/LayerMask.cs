// Stand-in for UnityEngine.LayerMask: a 32-bit layer mask, converting to and from int, with the project's layer table for NameToLayer/LayerToName/GetMask.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
	[Serializable]
	[JsonConverter(typeof(LayerMaskJsonConverter))]
	public struct LayerMask
	{
		// The layer table: Unity's built-in layers, then the layers src names (see src/Layers.cs).
		// Numbers follow what src hard-codes: the player is layer 9 (KsGhostDodgeBoots, masks of 512),
		// layer 8 is the floor the thermal hack's light lands on, and the sight-blocking mask 27904
		// (layers 8, 10, 11, 13, 14) is Floor, Walls, Doors, Highlight and Furniture, the set
		// FurnitureThrower builds by name for the same check.
		static readonly string[] layerNames = BuildTable();

		static string[] BuildTable()
		{
			var names = new string[32];
			names[0] = "Default";
			names[1] = "TransparentFX";
			names[2] = "Ignore Raycast";
			names[4] = "Water";
			names[5] = "UI";
			names[8] = "Floor";
			names[9] = "Player";
			names[10] = "Walls";
			names[11] = "Doors";
			names[12] = "RoomColliders";
			names[13] = "Highlight";
			names[14] = "Furniture";
			names[15] = "Blacklight";
			names[16] = "IgnoreInteraction";
			names[17] = "ghsttest";
			names[18] = "Thermal";
			names[19] = "Enemies";
			names[20] = "EnemiesIgnoreDoors (+wraithtest)";
			names[21] = "EnemyJoints";
			names[22] = "Particles";
			names[23] = "SurfaceInfo";
			names[24] = "BossFX";
			return names;
		}

		int m_Mask;

		public int value
		{
			get => m_Mask;
			set => m_Mask = value;
		}

		public static implicit operator int(LayerMask mask) => mask.m_Mask;

		public static implicit operator LayerMask(int intVal)
		{
			LayerMask mask;
			mask.m_Mask = intVal;
			return mask;
		}

		// The layer number of a name, or -1 when no layer has that name.
		public static int NameToLayer(string layerName)
		{
			if (layerName == null)
				return -1;
			for (int i = 0; i < layerNames.Length; i++)
				if (layerNames[i] == layerName) return i;
			return -1;
		}

		// The name of a layer, or "" when it has none.
		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= layerNames.Length)
				return "";
			return layerNames[layer] ?? "";
		}

		// The mask of the named layers; unknown names add nothing.
		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null)
				throw new ArgumentNullException(nameof(layerNames));
			int mask = 0;
			foreach (string name in layerNames) {
				int layer = NameToLayer(name);
				if (layer != -1)
					mask |= 1 << layer;
			}
			return mask;
		}
	}

	// Reads a mask written as a plain number or as an object holding one number ({"m_Bits": 512},
	// {"value": 512}); writes the plain number.
	internal sealed class LayerMaskJsonConverter : JsonConverter
	{
		public override bool CanConvert(Type objectType) => objectType == typeof(LayerMask);

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader.TokenType == JsonToken.Null)
				return default(LayerMask);
			if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float)
				return (LayerMask)Convert.ToInt32(reader.Value);
			int result = 0;
			if (reader.TokenType == JsonToken.StartObject) {
				int depth = reader.Depth;
				while (reader.Read() && !(reader.TokenType == JsonToken.EndObject && reader.Depth == depth)) {
					if ((reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float) && reader.Depth == depth + 1)
						result = Convert.ToInt32(reader.Value);
				}
			}
			return (LayerMask)result;
		}

		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((LayerMask)value).value);
	}
}
