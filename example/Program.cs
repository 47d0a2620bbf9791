// Does the host's part: loads a model file, creates the generator, restores the generator
// settings stored in the model file, points the output at a folder and generates the TRC files.
using System;
using System.IO;
using System.Text.Json;
using HostStandIn;
using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.TrcFileGenerator;

if (args.Length != 2)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- <model file> <output folder>");
    return 2;
}

Model model = Model.Load(args[0]);
var generator = new TrcFileGenerator(
    (id, priority, sender, messageArgs) => Console.WriteLine("{0}: {1}", id, string.Join(", ", messageArgs)));

foreach (var storedSetting in model.GeneratorSettings)
{
    var parameter = generator.GeneratorSettings.Parameters[storedSetting.Key];
    parameter.Value = storedSetting.Value.Deserialize(parameter.Type);
}

generator.GeneratorSettings.Parameters["AbsolutePath"].Value = Path.GetFullPath(args[1]);

try
{
    generator.GenerateCode(model.KMatrixData, model.BusCfgData);
}
catch (IncompletedCodeGenerationException e)
{
    Console.Error.WriteLine("{0}: {1}", e.Message, e.GetBaseException().Message);
    return 1;
}

return 0;
