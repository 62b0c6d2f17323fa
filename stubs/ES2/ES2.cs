// Stands in for Easy Save 2 (the static class ES2): values kept in files under Host.SaveFolder, one JSON object per file
// with one entry per tag ("file?tag=name"); a plain identifier is a file holding one value. Written from its callers in src.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using UnityEngine;

public static class ES2
{
	static readonly JsonSerializerOptions options = new JsonSerializerOptions { NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals };

	// "file?tag=name" -> the file's path and the tag; a plain identifier has the tag "".
	static string PathOf(string identifier, out string tag)
	{
		int q = identifier.IndexOf("?tag=");
		tag = q < 0 ? "" : identifier.Substring(q + 5);
		return Path.Combine(Host.SaveFolder, System.Uri.EscapeDataString(q < 0 ? identifier : identifier.Substring(0, q)));
	}

	static JsonObject Read(string path)
	{
		return File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
	}

	public static void Save<T>(T param, string identifier)
	{
		string path = PathOf(identifier, out string tag);
		JsonObject file = tag == "" ? new JsonObject() : Read(path);
		file[tag] = JsonSerializer.SerializeToNode(param, options);
		Directory.CreateDirectory(Host.SaveFolder);
		File.WriteAllText(path, file.ToJsonString());
	}

	public static T Load<T>(string identifier)
	{
		string path = PathOf(identifier, out string tag);
		JsonObject file = Read(path);
		if (!file.ContainsKey(tag)) throw new KeyNotFoundException("ES2: nothing saved as '" + identifier + "'");
		return file[tag].Deserialize<T>(options);
	}

	public static T[] LoadArray<T>(string identifier)
	{
		return Load<T[]>(identifier);
	}

	public static List<T> LoadList<T>(string identifier)
	{
		return Load<List<T>>(identifier);
	}

	public static bool Exists(string identifier)
	{
		string path = PathOf(identifier, out string tag);
		return File.Exists(path) && (tag == "" || Read(path).ContainsKey(tag));
	}

	public static void Delete(string identifier)
	{
		string path = PathOf(identifier, out string tag);
		if (tag == "") File.Delete(path);
		else if (File.Exists(path)) { JsonObject file = Read(path); file.Remove(tag); File.WriteAllText(path, file.ToJsonString()); }
	}
}
