/*
 * JSONNode wraps one parsed System.Text.Json element, and JSONArray holds a list of such nodes so
 * that foreach works over them. A node made without an element reports its kind as Undefined. As a
 * result, the indexer, Value, AsInt and AsArray all fall through to their empty results instead of
 * throwing. JSON.Parse clones the root element before the JsonDocument is disposed, so the nodes
 * stay readable afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    /// <summary>
    /// A read-only node of a parsed JSON text. Asking for a key that is not there gives an empty
    /// node (Value "", AsInt 0, no array items) instead of an error.
    /// </summary>
    public class JSONNode
    {
        private readonly JsonElement element;
        /// <summary>
        /// False only for the parameterless constructor; Kind checks it before the element is read.
        /// </summary>
        private readonly bool exists;

        internal JSONNode()
        {
        }

        internal JSONNode(JsonElement element)
        {
            this.element = element;
            exists = true;
        }

        private JsonValueKind Kind
        {
            get { return exists ? element.ValueKind : JsonValueKind.Undefined; }
        }

        public JSONNode this[string key]
        {
            get
            {
                JsonElement child;
                // A null key, a missing key or a node that is not an object each give an empty
                // node, so chains such as a["x"]["y"] never throw.
                if (Kind == JsonValueKind.Object && key != null && element.TryGetProperty(key, out child))
                {
                    return new JSONNode(child);
                }
                return new JSONNode();
            }
        }

        public string Value
        {
            get
            {
                switch (Kind)
                {
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                    case JsonValueKind.True:
                    case JsonValueKind.False:
                        // Numbers and booleans come back as their raw JSON text, so 3.50 gives
                        // "3.50" and true gives "true". Null, objects and arrays give "".
                        return element.GetRawText();
                    default:
                        return string.Empty;
                }
            }
        }

        public int AsInt
        {
            get
            {
                int i;
                if (Kind == JsonValueKind.Number && element.TryGetInt32(out i))
                {
                    return i;
                }
                double d;
                // This is the fallback when the value is not an Int32 number. For 3.7 the parse
                // gives 3.7, which the cast truncates to 3; a string "12" gives 12; "true" fails
                // and gives 0.
                if (double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
                {
                    return (int)d;
                }
                return 0;
            }
        }

        public JSONArray AsArray
        {
            get
            {
                // The list is rebuilt on every read, so each access makes new nodes.
                List<JSONNode> items = new List<JSONNode>();
                if (Kind == JsonValueKind.Array)
                {
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        items.Add(new JSONNode(item));
                    }
                }
                return new JSONArray(items);
            }
        }
    }

    /// <summary>
    /// The items of a JSON array, in order; empty when the node was not an array.
    /// </summary>
    public class JSONArray : IEnumerable<JSONNode>
    {
        private readonly List<JSONNode> items;

        internal JSONArray(List<JSONNode> items)
        {
            this.items = items;
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
