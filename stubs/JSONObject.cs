// Replacement for the JSONObject library, over System.Text.Json.Nodes.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

public class JSONObject
{
    readonly JsonNode node;

    public JSONObject()
    {
        node = new JsonObject();
    }

    public JSONObject(string json)
    {
        node = JsonNode.Parse(json);
    }

    JSONObject(JsonNode node)
    {
        this.node = node;
    }

    public void AddField(string name, string value) { node[name] = value; }
    public void AddField(string name, int value) { node[name] = value; }
    public void AddField(string name, bool value) { node[name] = value; }
    public void AddField(string name, JSONObject value) { node[name] = value?.node.DeepClone(); }

    /// <summary>The field's value, null when the field is absent.</summary>
    public JSONObject this[string name] => node is JsonObject o && o[name] != null ? new JSONObject(o[name]) : null;

    public bool HasField(string name) => node is JsonObject o && o.ContainsKey(name);

    public int ToInt() => (int)double.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);

    /// <summary>
    /// This builds a fresh copy on each read, unlike the library's own list field, so changes made
    /// to it are not kept.
    /// </summary>
    public List<JSONObject> list => node is JsonArray a ? a.Select(n => new JSONObject(n)).ToList() : new List<JSONObject>();

    public override string ToString() => node.ToJsonString();
}
