// Stand-in of the host: the in-memory data model that the host would hand to the generator,
// read from a JSON model file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text.Json;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using TorneTec.Hbc.Data;

namespace HostStandIn
{
    /// <summary>
    /// The K-matrix and the bus configuration of one model file. Objects whose kind starts with
    /// "KMatrix" belong to the K-matrix, those starting with "BusCfg" to the bus configuration.
    /// </summary>
    public sealed class Model
    {
        internal const string KMatrixPrefix = "KMatrix";
        internal const string BusCfgPrefix = "BusCfg";

        private readonly List<ModelObject> objects = new List<ModelObject>();

        private Model()
        {
            this.GeneratorSettings = new Dictionary<string, JsonElement>();
            this.KMatrixData = (IKMatrixData)ModelProxy.Create(typeof(IKMatrixData), this, KMatrixPrefix, null);
            this.BusCfgData = (IBusCfgData)ModelProxy.Create(typeof(IBusCfgData), this, BusCfgPrefix, null);
        }

        public IKMatrixData KMatrixData { get; private set; }

        public IBusCfgData BusCfgData { get; private set; }

        public IDictionary<string, JsonElement> GeneratorSettings { get; private set; }

        /// <summary>
        /// All objects of both models in file order.
        /// </summary>
        internal IList<ModelObject> Objects
        {
            get { return this.objects; }
        }

        /// <summary>
        /// Reads a model file; throws InvalidDataException naming the file and the fault when the
        /// file does not have the expected form or a relation names an unknown ref.
        /// </summary>
        public static Model Load(string path)
        {
            JsonElement root;
            try
            {
                root = JsonSerializer.Deserialize<JsonElement>(File.ReadAllText(path));
            }
            catch (JsonException e)
            {
                throw new InvalidDataException(path + ": not valid JSON: " + e.Message, e);
            }

            if (root.ValueKind != JsonValueKind.Object)
            {
                throw Fault(path, "the file must hold one JSON object");
            }

            Model model = new Model();
            JsonElement settings;
            if (root.TryGetProperty("generatorSettings", out settings) && settings.ValueKind != JsonValueKind.Null)
            {
                if (settings.ValueKind != JsonValueKind.Object)
                {
                    throw Fault(path, "\"generatorSettings\" must be an object");
                }

                foreach (JsonProperty setting in settings.EnumerateObject())
                {
                    model.GeneratorSettings[setting.Name] = setting.Value;
                }
            }

            JsonElement objects;
            if (!root.TryGetProperty("objects", out objects) || objects.ValueKind == JsonValueKind.Null)
            {
                return model;
            }

            if (objects.ValueKind != JsonValueKind.Array)
            {
                throw Fault(path, "\"objects\" must be an array");
            }

            Dictionary<string, ModelObject> byRef = new Dictionary<string, ModelObject>();
            foreach (JsonElement entry in objects.EnumerateArray())
            {
                ModelObject obj = ReadObject(path, entry, byRef.Count);
                if (byRef.ContainsKey(obj.RefId))
                {
                    throw Fault(path, "ref '" + obj.RefId + "' is given twice");
                }

                byRef.Add(obj.RefId, obj);
                model.objects.Add(obj);
            }

            int index = 0;
            foreach (JsonElement entry in objects.EnumerateArray())
            {
                ReadRelations(path, entry, model.objects[index], byRef);
                index++;
            }

            foreach (ModelObject obj in model.objects)
            {
                obj.SortRelations();
            }

            return model;
        }

        private static ModelObject ReadObject(string path, JsonElement entry, int position)
        {
            if (entry.ValueKind != JsonValueKind.Object)
            {
                throw Fault(path, "object " + position + " is not a JSON object");
            }

            string refId = ReadString(path, entry, "ref", position);
            string kind = ReadString(path, entry, "kind", position);
            if (!IsKindOf(kind, KMatrixPrefix) && !IsKindOf(kind, BusCfgPrefix))
            {
                throw Fault(path, "object '" + refId + "': kind '" + kind + "' starts with neither "
                    + KMatrixPrefix + " nor " + BusCfgPrefix);
            }

            Dictionary<string, JsonElement> data = new Dictionary<string, JsonElement>();
            JsonElement dataElement;
            if (entry.TryGetProperty("data", out dataElement) && dataElement.ValueKind != JsonValueKind.Null)
            {
                if (dataElement.ValueKind != JsonValueKind.Object)
                {
                    throw Fault(path, "object '" + refId + "': \"data\" must be an object");
                }

                foreach (JsonProperty value in dataElement.EnumerateObject())
                {
                    data[value.Name] = value.Value;
                }
            }

            JsonElement id;
            if (!data.TryGetValue("Id", out id) || id.ValueKind == JsonValueKind.Null)
            {
                data["Id"] = JsonSerializer.SerializeToElement(refId);
            }

            return new ModelObject(refId, kind, data, position);
        }

        private static void ReadRelations(string path, JsonElement entry, ModelObject source, Dictionary<string, ModelObject> byRef)
        {
            JsonElement relations;
            if (!entry.TryGetProperty("relations", out relations) || relations.ValueKind == JsonValueKind.Null)
            {
                return;
            }

            if (relations.ValueKind != JsonValueKind.Object)
            {
                throw Fault(path, "object '" + source.RefId + "': \"relations\" must be an object");
            }

            foreach (JsonProperty relation in relations.EnumerateObject())
            {
                if (relation.Value.ValueKind != JsonValueKind.Array)
                {
                    throw Fault(path, "object '" + source.RefId + "': relation '" + relation.Name + "' must be an array of refs");
                }

                foreach (JsonElement targetRef in relation.Value.EnumerateArray())
                {
                    ModelObject target;
                    if (targetRef.ValueKind != JsonValueKind.String || !byRef.TryGetValue(targetRef.GetString(), out target))
                    {
                        throw Fault(path, "object '" + source.RefId + "': relation '" + relation.Name
                            + "' names unknown ref " + targetRef.GetRawText());
                    }

                    source.AddRelated(relation.Name, target);
                    string inverse = InverseOf(relation.Name, source.Kind);
                    if (inverse != null)
                    {
                        target.AddRelated(inverse, source);
                    }
                }
            }
        }

        /// <summary>
        /// IsChildOfX on an object of kind K is seen from the target as IsParentOfK, and the other
        /// way round; other relations (such as references) have no inverse.
        /// </summary>
        private static string InverseOf(string relationName, string sourceKind)
        {
            if (relationName.StartsWith("IsChildOf", StringComparison.Ordinal))
            {
                return "IsParentOf" + sourceKind;
            }

            if (relationName.StartsWith("IsParentOf", StringComparison.Ordinal))
            {
                return "IsChildOf" + sourceKind;
            }

            return null;
        }

        private static string ReadString(string path, JsonElement entry, string name, int position)
        {
            JsonElement value;
            if (!entry.TryGetProperty(name, out value) || value.ValueKind != JsonValueKind.String || value.GetString().Length == 0)
            {
                throw Fault(path, "object " + position + " has no \"" + name + "\" string");
            }

            return value.GetString();
        }

        internal static bool IsKindOf(string kind, string prefix)
        {
            return kind.Length > prefix.Length && kind.StartsWith(prefix, StringComparison.Ordinal);
        }

        private static InvalidDataException Fault(string path, string message)
        {
            return new InvalidDataException(path + ": " + message);
        }
    }

    /// <summary>
    /// One object of the model file: its data values and its relations to other objects.
    /// </summary>
    public sealed class ModelObject : IObjectBase
    {
        private readonly IDictionary<string, JsonElement> data;
        private readonly Dictionary<string, List<IObjectBase>> relations = new Dictionary<string, List<IObjectBase>>();

        internal ModelObject(string refId, string kind, IDictionary<string, JsonElement> data, int position)
        {
            this.RefId = refId;
            this.Kind = kind;
            this.data = data;
            this.Position = position;
        }

        /// <summary>
        /// The object's reference id in the file.
        /// </summary>
        public string RefId { get; private set; }

        /// <summary>
        /// Model prefix and entity name, e.g. "KMatrixFrame" or "BusCfgOutPort".
        /// </summary>
        public string Kind { get; private set; }

        /// <summary>
        /// Index of the object in the file's object list.
        /// </summary>
        internal int Position { get; private set; }

        /// <summary>
        /// The data value under that name converted to T; default(T) where the file gives none or
        /// null. Throws when the value cannot be converted to T.
        /// </summary>
        public T GetValue<T>(string name)
        {
            JsonElement value;
            if (!this.data.TryGetValue(name, out value) || value.ValueKind == JsonValueKind.Null)
            {
                return default(T);
            }

            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            object result = Convert(value, type);
            if (result == null)
            {
                throw new InvalidOperationException(string.Format(
                    "Object '{0}': value '{1}' = {2} cannot be read as {3}.", this.RefId, name, value.GetRawText(), type.Name));
            }

            return (T)result;
        }

        /// <summary>
        /// The related objects in file order; an empty list when there are none.
        /// </summary>
        public IList<IObjectBase> Related(string relationName)
        {
            List<IObjectBase> related;
            if (this.relations.TryGetValue(relationName, out related))
            {
                return new ReadOnlyCollection<IObjectBase>(related);
            }

            return Array.Empty<IObjectBase>();
        }

        public override string ToString()
        {
            return this.RefId;
        }

        internal void AddRelated(string relationName, ModelObject target)
        {
            List<IObjectBase> related;
            if (!this.relations.TryGetValue(relationName, out related))
            {
                related = new List<IObjectBase>();
                this.relations.Add(relationName, related);
            }

            if (!related.Contains(target))
            {
                related.Add(target);
            }
        }

        internal void SortRelations()
        {
            foreach (List<IObjectBase> related in this.relations.Values)
            {
                related.Sort((a, b) => ((ModelObject)a).Position.CompareTo(((ModelObject)b).Position));
            }
        }

        /// <summary>
        /// Converts a JSON value to the given (not nullable) type; null when it does not fit.
        /// </summary>
        private static object Convert(JsonElement value, Type type)
        {
            JsonValueKind kind = value.ValueKind;
            if (type == typeof(object))
            {
                switch (kind)
                {
                    case JsonValueKind.String:
                        return value.GetString();
                    case JsonValueKind.True:
                        return true;
                    case JsonValueKind.False:
                        return false;
                    case JsonValueKind.Number:
                        long whole;
                        return value.TryGetInt64(out whole) ? (object)whole : value.GetDouble();
                    default:
                        return null;
                }
            }

            if (type == typeof(string))
            {
                if (kind == JsonValueKind.String)
                {
                    return value.GetString();
                }

                return kind == JsonValueKind.Number ? value.GetRawText() : null;
            }

            if (type == typeof(bool))
            {
                if (kind == JsonValueKind.True || kind == JsonValueKind.False)
                {
                    return value.GetBoolean();
                }

                return null;
            }

            if (type == typeof(char))
            {
                if (kind == JsonValueKind.String && value.GetString().Length == 1)
                {
                    return value.GetString()[0];
                }

                return null;
            }

            if (type.IsEnum)
            {
                if (kind == JsonValueKind.String && Enum.GetNames(type).Contains(value.GetString()))
                {
                    return Enum.Parse(type, value.GetString());
                }

                return null;
            }

            if (kind != JsonValueKind.Number)
            {
                return null;
            }

            if (type == typeof(int))
            {
                int number;
                return value.TryGetInt32(out number) ? (object)number : null;
            }

            if (type == typeof(uint))
            {
                uint number;
                return value.TryGetUInt32(out number) ? (object)number : null;
            }

            if (type == typeof(short))
            {
                short number;
                return value.TryGetInt16(out number) ? (object)number : null;
            }

            if (type == typeof(long))
            {
                long number;
                return value.TryGetInt64(out number) ? (object)number : null;
            }

            if (type == typeof(double))
            {
                return value.GetDouble();
            }

            throw new NotSupportedException("The stand-in model reads no values of type " + type.Name + ".");
        }
    }
}
