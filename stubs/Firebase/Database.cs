// Stands in for the cloud database client (Firebase.Database): a tree of values by path, read and written through
// tasks, kept in a JSON file on this machine that stands in for the server. The file is the environment variable
// CLOUD_DATABASE_FILE, by default cloud-database.json in the temp folder. Tasks come back already completed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Firebase.Database
{
	public class FirebaseDatabase
	{
		public static FirebaseDatabase DefaultInstance { get; } = new FirebaseDatabase();

		public DatabaseReference RootReference { get { return new DatabaseReference(new string[0]); } }

		internal static readonly object server = new object();

		internal static string File
		{
			get { return Environment.GetEnvironmentVariable("CLOUD_DATABASE_FILE") ?? Path.Combine(Path.GetTempPath(), "cloud-database.json"); }
		}

		internal static JsonObject Read()
		{
			return System.IO.File.Exists(File) ? JsonNode.Parse(System.IO.File.ReadAllText(File)).AsObject() : new JsonObject();
		}
	}

	public class DatabaseReference
	{
		readonly string[] path;

		internal DatabaseReference(string[] path) { this.path = path; }

		public DatabaseReference Child(string pathString)
		{
			return new DatabaseReference(path.Concat(pathString.Split('/')).ToArray());
		}

		/// <summary>Replaces the value at this path: a number, bool, string or a dictionary of them.</summary>
		public Task SetValueAsync(object value)
		{
			lock (FirebaseDatabase.server)
			{
				JsonObject root = FirebaseDatabase.Read();
				JsonObject node = root;
				for (int i = 0; i < path.Length - 1; i++)
				{
					if (!(node[path[i]] is JsonObject next)) node[path[i]] = next = new JsonObject();
					node = next;
				}
				node[path[path.Length - 1]] = JsonSerializer.SerializeToNode(value);
				Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FirebaseDatabase.File)));
				System.IO.File.WriteAllText(FirebaseDatabase.File, root.ToJsonString());
			}
			return Task.CompletedTask;
		}

		public Task<DataSnapshot> GetValueAsync()
		{
			lock (FirebaseDatabase.server)
			{
				JsonNode node = FirebaseDatabase.Read();
				foreach (string key in path) node = (node as JsonObject)?[key];
				return Task.FromResult(new DataSnapshot(path.LastOrDefault(), node));
			}
		}
	}

	public class DataSnapshot
	{
		readonly JsonNode node;

		internal DataSnapshot(string key, JsonNode node) { Key = key; this.node = node; }

		public string Key { get; }

		public bool Exists { get { return node != null; } }

		/// <summary>As the real client gives a leaf: a bool, a string, a long for whole numbers, else a double.</summary>
		public object Value
		{
			get
			{
				if (node == null) return null;
				JsonElement e = node.GetValue<JsonElement>();
				if (e.ValueKind == JsonValueKind.String) return e.GetString();
				if (e.ValueKind == JsonValueKind.Number) return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
				return e.GetBoolean();
			}
		}

		public DataSnapshot Child(string path)
		{
			JsonNode n = node;
			foreach (string key in path.Split('/')) n = (n as JsonObject)?[key];
			return new DataSnapshot(path.Split('/').Last(), n);
		}

		public IEnumerable<DataSnapshot> Children
		{
			get { return node is JsonObject o ? o.Select(kv => new DataSnapshot(kv.Key, kv.Value)).ToList() : new List<DataSnapshot>(); }
		}
	}
}
