using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using HostStandIn;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using Xunit;

// The generator keeps static state (variable type registry, accessors), so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TrcFileGenerator.Tests
{
    /// <summary>
    /// Runs the generator as the host does: a model file of tests/models, changed by the test,
    /// loaded through the stand-in and generated into a fresh folder.
    /// </summary>
    internal sealed class TrcRun
    {
        public torneTec.FlexRayMM.TrcFileGenerator.TrcFileGenerator Generator { get; private set; }

        public List<string> Messages { get; } = new List<string>();

        public string Folder { get; private set; }

        public static TrcRun Generate(string modelName, params (string Ref, string Name, object Value)[] changes)
        {
            JsonNode model = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "models", modelName + ".json")));
            foreach (var change in changes)
            {
                // "settings" changes a stored generator setting, any other ref a data value of that object.
                JsonObject values = change.Ref == "settings"
                    ? model["generatorSettings"].AsObject()
                    : (JsonObject)(model["objects"].AsArray().Single(o => (string)o["ref"] == change.Ref)["data"] ??= new JsonObject());
                values[change.Name] = change.Value == null ? null : JsonValue.Create(change.Value);
            }

            var run = new TrcRun { Folder = Directory.CreateTempSubdirectory("trc").FullName };
            string modelFile = Path.Combine(run.Folder, "model.json");
            File.WriteAllText(modelFile, model.ToJsonString());
            Model loaded = Model.Load(modelFile);
            run.Generator = new torneTec.FlexRayMM.TrcFileGenerator.TrcFileGenerator(
                (id, priority, sender, args) => run.Messages.Add(id + ": " + string.Join(", ", args)));
            foreach (var setting in loaded.GeneratorSettings)
            {
                var parameter = run.Generator.GeneratorSettings.Parameters[setting.Key];
                parameter.Value = setting.Value.Deserialize(parameter.Type);
            }

            run.Generator.GeneratorSettings.Parameters["AbsolutePath"].Value = run.Folder;
            run.Generator.GenerateCode(loaded.KMatrixData, loaded.BusCfgData);
            return run;
        }

        /// <summary>
        /// The text of a written file, or null when it was not written.
        /// </summary>
        public string Text(string name)
        {
            string path = Path.Combine(this.Folder, "flexraycom", name);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        public IGroup Root(ETrcDataStructureType type)
        {
            return this.Generator.GetDataStructures().Single(s => s.Type == type).Root;
        }

        /// <summary>
        /// The group at a path of group names below a root, e.g. "BusSystems/FlexRay/Sending/BCM".
        /// </summary>
        public static IGroup Find(IGroup root, string path)
        {
            IGroup group = root;
            foreach (string name in path.Split('/').Skip(1))
            {
                group = group.SubGroups.SingleOrDefault(g => g.Name == name);
                Assert.True(group != null, "no group " + name + " in " + path);
            }

            return group;
        }

        public static string Param(ITrcElement element, string name)
        {
            var parameters = element is IVariable ? ((IVariable)element).Parameters : ((IGroup)element).Parameters;
            return parameters.Where(p => p.Name == name).Select(p => p.Value).SingleOrDefault();
        }

        public static object External(ITrcElement element, string id)
        {
            return element.ExternalParameters.Single(p => p.Id == id).Value;
        }
    }
}
