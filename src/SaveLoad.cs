/*
 * Writes Toolbox.Instance.playerDataObject to a fixed file under the persistent data path with
 * BinaryFormatter and reads it back on Load. If no file exists, Load keeps the current object.
 * Loading goes through a binder that rejects any type outside an allowed set.
 */
using UnityEngine;
using System;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public class SaveLoad
{
	public static void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create replaces any earlier save.
		FileStream file = File.Create(Application.persistentDataPath + "/savedGame.gd");
		bf.Serialize(file, Toolbox.Instance.playerDataObject);
		file.Close();
	}

	public static void Load()
	{
		if (File.Exists(Application.persistentDataPath + "/savedGame.gd"))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SavedGameBinder();
			using (FileStream file = File.Open(Application.persistentDataPath + "/savedGame.gd", FileMode.Open))
			{
				Toolbox.Instance.playerDataObject = (PlayerDataObject)bf.Deserialize(file);
			}
		}
	}

	// Only lets the saved game resolve to the game's own types and plain collection and value types.
	sealed class SavedGameBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			// A type name that fails to resolve or is not allowed throws, so Deserialize fails and
			// playerDataObject is not replaced.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAllowed(type))
			{
				throw new SerializationException("Unexpected type in saved game: " + typeName);
			}
			return type;
		}

		static bool IsAllowed(Type type)
		{
			// Arrays are judged by their element type, recursively.
			if (type.IsArray)
			{
				return IsAllowed(type.GetElementType());
			}
			// Delegates are checked before the assembly test, so they are refused even when
			// declared in the game's own assembly.
			if (typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			if (type.Assembly == typeof(PlayerDataObject).Assembly)
			{
				return true;
			}
			if (type.Assembly != typeof(object).Assembly)
			{
				return false;
			}
			// From the core library, only value types, string and collection types pass.
			return type.IsValueType || type == typeof(string)
				|| type.Namespace == "System.Collections" || type.Namespace == "System.Collections.Generic";
		}
	}
}
