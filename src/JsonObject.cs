using System.Text.Json;
using System.Text.Json.Nodes;

/// <summary>
/// A JSON object read and written with System.Text.Json.
/// </summary>
public class JsonObject
{
	readonly System.Text.Json.Nodes.JsonObject _node;

	public JsonObject() : this(new System.Text.Json.Nodes.JsonObject()) { }

	JsonObject(System.Text.Json.Nodes.JsonObject pNode)
	{
		_node = pNode;
	}

	public JsonNode this[string pKey]
	{
		get { return _node[pKey]; }
		set { _node[pKey] = value; }
	}

	/// <summary>
	/// Null for empty text, text that isn't JSON, or JSON that isn't an object.
	/// </summary>
	public static JsonObject FromJson(string pJson)
	{
		if (string.IsNullOrEmpty(pJson))
			return null;
		try
		{
			System.Text.Json.Nodes.JsonObject node = JsonNode.Parse(pJson) as System.Text.Json.Nodes.JsonObject;
			return node == null ? null : new JsonObject(node);
		}
		catch (JsonException)
		{
			return null;
		}
	}

	public string ToJson()
	{
		return _node.ToJsonString();
	}
}

public static class JSONHelper
{
	/// <summary>
	/// The whole number under pKey, or pDefault when there is none.
	/// </summary>
	public static int Get(JsonObject pJson, string pKey, int pDefault)
	{
		JsonValue value = pJson[pKey] as JsonValue;
		int result;
		if (value != null && value.TryGetValue(out result))
			return result;
		return pDefault;
	}
}
