/*
 * Unit tests for the generator's building blocks, without a full run. Covered are CStructure index
 * arithmetic, VariableFactory naming and default values, the formatting of each TRC parameter
 * kind, the TrcWriter layout, and TrcVariableType names, typedefs and registry. Many tests start
 * with TrcVariableType.Clear(), because the registry and the postfix are static and shared. One
 * parameter set is loaded lazily from a multi-bus model with configuration id 2 and reused by
 * every factory test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using HostStandIn;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Internal;
using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure;
using Xunit;
using static TrcFileGenerator.Tests.TrcRun;

namespace TrcFileGenerator.Tests
{
    /// <summary>
    /// Rules of the generator's small classes. TrcVariableType keeps a static registry and postfix,
    /// so every test class that touches it (or runs the generator) joins this collection.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class TrcVariableTypeRegistry
    {
        /// <summary>
        /// This constant is the key that both the definition and each [Collection] attribute refer
        /// to, so it must match exactly.
        /// </summary>
        public const string Name = "TrcVariableType registry";
    }

    [Collection(TrcVariableTypeRegistry.Name)]
    public class RuleTests
    {
        /// <summary>
        /// Any element type will do; these tests only check names, values and flags.
        /// </summary>
        private const ETrcElementType Elem = ETrcElementType.TrcVariable;

        // A multi-bus project with configuration id 2, so variable names get the postfix "_2".
        private const string ModelJson = @"{ ""objects"": [
  { ""ref"": ""kRoot"", ""kind"": ""KMatrixRoot"", ""data"": { ""ECUNetworkFileIsPDUBased"": true } },
  { ""ref"": ""hProject"", ""kind"": ""BusCfgProjectSettings"", ""data"": { ""PreparedForMultipleBussesOnCN"": true,
      ""ConfigurationId"": 2, ""PhysicalDataTypeConversionLayer"": ""Model"" } },
  { ""ref"": ""hCluster"", ""kind"": ""BusCfgCluster"" } ] }";

        /// <summary>
        /// Model.Load takes a file path, so the JSON is written to a temporary file and deleted
        /// again in finally, even if loading fails. Lazy builds the parameters once and shares them
        /// across the tests.
        /// </summary>
        private static readonly Lazy<GeneratorParameters> Parameters = new Lazy<GeneratorParameters>(() =>
        {
            string path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, ModelJson);
                Model model = Model.Load(path);
                var settings = new TrcFileGeneratorSettings(null, "id", "1", "", "", true, true, true, true,
                    new Dictionary<int, string>());
                return new GeneratorParameters(model.BusCfgData, model.KMatrixData, settings);
            }
            finally
            {
                File.Delete(path);
            }
        });

        /// <summary>
        /// Thin wrapper so the test data can request registered types briefly. Dimension 1 asks for
        /// a scalar.
        /// </summary>
        private static TrcVariableType T(EVariableType type, uint dimension = 1) =>
            TrcVariableType.GetTrcVariableType(type, dimension);

        // "8" is a raw 8-bit field, "U16:4" a typed field (EVariableType.U16, dimension 4).
        private static CStructure Structure(string fields) =>
            new CStructure("S", fields.Split(' ').Select((f, i) => char.IsDigit(f[0])
                ? new FieldDefinition(int.Parse(f), "f" + i)
                : new FieldDefinition(T(Enum.Parse<EVariableType>(f.Split(':')[0]),
                    f.Contains(':') ? uint.Parse(f.Split(':')[1]) : 1), "f" + i)).ToList());

        /// <summary>
        /// Index = byte offset of the field ÷ its access size. For "32 16 32", field 2 follows the
        /// 16-bit field at byte 6, is padded to byte 8, and 8 ÷ 4 = 2. For "U8:3 U16", the array
        /// fills bytes 0–2, the U16 aligns to byte 4, and 4 ÷ 2 = 2.
        /// </summary>
        [Theory]
        [InlineData("8 32", 1, 1)]            // 3 padding bytes, the field at byte 4
        [InlineData("32 16 32", 1, 2)]        // 16-bit field at byte 4
        [InlineData("32 16 32", 2, 2)]        // 2 padding bytes, then byte 8
        [InlineData("U8:3 U16", 1, 2)]        // an array's memory is dimension x width, access is one element
        [InlineData("U32 U32 U64", 2, 1)]     // a 64-bit integer at byte 8 is element 1 in 64-bit units
        public void CStructureIndexIsCountedInAccessSizeAfterPadding(string fields, int field, int index)
        {
            TrcVariableType.Clear();
            // Structure names its fields f0, f1, … by position, so "f1" is the second field.
            Assert.Equal(index, Structure(fields).GetArrayIndexOfField("f" + field));
        }

        [Fact]
        public void StructureArrayStringNamesStructureAndIndexAndUnknownFieldThrows()
        {
            CStructure structure = Structure("32 32 32 32");
            // Four 32-bit fields put f3 at byte 12, and 12 ÷ 4 = 3 gives "S[3]".
            Assert.Equal("S[3]", Helper.GetStructureArrayString("f3", structure));
            Assert.Throws<KeyNotFoundException>(() => structure.GetArrayIndexOfField("nope"));
        }

        [Theory]
        [InlineData("Sig[4]", "Sig_2[4]")]
        [InlineData("Sig", "Sig_2")]
        public void FactoryPutsConfigIdPostfixBeforeIndex(string name, string expected)
        {
            TrcVariableType.Clear();
            // The shared parameters come from the multi-bus model with configuration id 2, which
            // is the source of the "_2" postfix. This overload takes the EVariableType directly
            // instead of a registered type.
            Variable v = VariableFactory.CreateVariable(name, EVariableType.U8, null, Elem, Parameters.Value, null, false);
            Assert.Equal(expected, v.Name);
        }

        /// <summary>
        /// 258 is 0x0102, so the low byte 2 comes first. Negative values fill with 255 in two's
        /// complement.
        /// </summary>
        [Theory]
        [InlineData("258", 3u, "[ 2, 1, 0 ]")]
        [InlineData("-1", 2u, "[ 255, 255 ]")]
        [InlineData("258", 10u, "[ 2, 1, 0, 0, 0, 0, 0, 0, 0, 0 ]")]       // bytes past the eighth are zero
        [InlineData("-2", 10u, "[ 254, 255, 255, 255, 255, 255, 255, 255, 255, 255 ]")] // or the sign
        public void FactorySplitsArrayValueIntoLittleEndianBytes(string value, uint dimension, string expected)
        {
            TrcVariableType.Clear();
            Variable v = VariableFactory.CreateVariable("A", T(EVariableType.U8, dimension), null, Elem,
                Parameters.Value, null, true, value);
            Assert.Equal(expected, Param(v, "value"));
        }

        [Theory]
        [InlineData(1u, "READONLY")]
        [InlineData(4u, null)]
        public void FactoryMarksOnlyScalarsReadOnly(uint dimension, string flags)
        {
            TrcVariableType.Clear();
            Variable v = VariableFactory.CreateVariable("A", T(EVariableType.U8, dimension), null, Elem,
                Parameters.Value, null, false);
            // An array variable gets no flags parameter at all, rather than an empty one.
            Assert.Equal(flags, Param(v, "flags"));
        }

        /// <summary>
        /// PDU-based variables always get a value, zero per element when none is given.
        /// Signal-based variables get none, even when a value is passed.
        /// </summary>
        [Theory]
        [InlineData(1u, true, null, "0")]
        [InlineData(3u, true, null, "[ 0, 0, 0 ]")]
        [InlineData(1u, true, "7", "7")]
        [InlineData(1u, false, "7", null)]
        public void FactoryGivesPduBasedVariablesZeroOrTheExplicitValue(uint dimension, bool pduBased, string value,
            string expected)
        {
            TrcVariableType.Clear();
            Variable v = VariableFactory.CreateVariable("A", T(EVariableType.U8, dimension), null, Elem,
                Parameters.Value, null, pduBased, value);
            Assert.Equal(expected, Param(v, "value"));
        }

        [Theory]
        [InlineData("f o", null, "scale", "[f o]")]
        [InlineData("a b", "c", "scaleback", "[a b] / [c]")]
        [InlineData("a b", "", "scaleback", "[a b]")]
        public void ScaleParameterFormatsNumeratorAndDenominator(string numerator, string denominator, string name,
            string expected)
        {
            string[] num = numerator.Split(' ');
            // The two-argument string form gives a "scale" parameter. The array form gives
            // "scaleback", and an empty denominator array leaves out the "/ [...]" part.
            ScaleParameter p = denominator == null
                ? new ScaleParameter(num[0], num.Skip(1).ToArray())
                : new ScaleParameter(num, denominator.Split(' ', StringSplitOptions.RemoveEmptyEntries));
            Assert.Equal((name, expected), (p.Name, p.Value));
        }

        [Fact]
        public void ScaleParameterRejectsEmptyNumerator()
        {
            // A scale needs at least one numerator term.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ScaleParameter(new string[0], new[] { "c" }));
        }

        /// <summary>
        /// The output order follows the enum, not the order of the flags in the expression:
        /// READONLY | COLLAPSED prints COLLAPSED first.
        /// </summary>
        [Theory]
        [InlineData(ETrcFlag.READONLY | ETrcFlag.COLLAPSED, "COLLAPSED | READONLY")]
        [InlineData(ETrcFlag.NoRecording | ETrcFlag.OUTPUT, "OUTPUT | NoRecording")]
        public void FlagsParameterJoinsSetFlagsInEnumOrder(ETrcFlag flags, string expected)
        {
            Assert.Equal(expected, new FlagsParameter(flags).Value);
        }

        [Fact]
        public void FlagsParameterRejectsNone()
        {
            Assert.Throws<ArgumentOutOfRangeException>(() => new FlagsParameter(ETrcFlag.NONE));
        }

        [Fact]
        public void BitMaskParameterIsUpperCaseHexWithoutPadding()
        {
            // Hex digits are upper case and not padded to a fixed width.
            Assert.Equal("0x1AF", new BitMaskParameter(0x1af).Value);
        }

        [Fact]
        public void AliasAndDescriptionParametersDoubleQuotesAndSlashes()
        {
            // Both parameters double each quote and each slash, then wrap the whole text in
            // quotes.
            Assert.Equal("\"a\"\"b//c\"", new AliasParameter("a\"b/c").Value);
            Assert.Equal("\"a\"\"b//c\"", new DescriptionParameter("a\"b/c").Value);
        }

        /// <summary>
        /// Overrides Parameters so the root group has a parameter of its own, which makes the
        /// writer print a brace block for it.
        /// </summary>
        private sealed class AliasedGroup : Group
        {
            public AliasedGroup(string name) : base(name, null, ETrcElementType.SGroup) { }

            public override ICollection<ITrcParameter> Parameters => new List<ITrcParameter> { new AliasParameter("x") };
        }

        [Fact]
        public void WriterIndentsByDepthAndBracesOnlyParameters()
        {
            TrcVariableType.Clear();
            var root = new AliasedGroup("G");
            var v = new Variable("V", T(EVariableType.U8), root, Elem);
            v.SetFlags(ETrcFlag.READONLY);
            var sub = new Group("S", root, ETrcElementType.SGroup);
            sub.AddChildElement(new Variable("W", T(EVariableType.U16, 2), sub, Elem));
            root.AddChildElement(v);
            root.AddChildElement(sub);
            var lines = new List<string>();
            // With width 2 each level indents by two spaces. Braces appear only around elements
            // that have parameters, so subgroup S has no block. Each root ends with endgroup
            // followed by two empty lines.
            new TrcWriter(lines.Add, 2).WriteTrcStructure(root);
            Assert.Equal(new[]
            {
                "group \"G\"", "{", "  alias: \"x\"", "}",
                "  V", "  {", "    type: uint(8)", "    flags: READONLY", "  }",
                "  group \"S\"",
                "    W", "    {", "      type: FRCP_TFG_ArrayDT6_2", "    }",
                "  endgroup",
                "endgroup", "", ""
            }, lines);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void WriterWritesNothingForNullOrChildlessRoot(bool childless)
        {
            var lines = new List<string>();
            // Neither a null root nor a root without children produces any line, not even the
            // trailing empty lines.
            new TrcWriter(lines.Add, 3).WriteTrcStructure(childless ? new Group("G", null, ETrcElementType.SGroup) : null);
            Assert.Empty(lines);
        }

        [Fact]
        public void WriterRejectsTabWidthOverEight()
        {
            // A width of 8 is the largest accepted.
            new TrcWriter(_ => { }, 8);
            Assert.Throws<ArgumentOutOfRangeException>(() => new TrcWriter(_ => { }, 9));
        }

        // Alias names used by callers must give the names of their base types.
        [Theory]
        [InlineData(EVariableType.INT8, 1u, false, "int(8)")]
        [InlineData(EVariableType.INT16, 1u, false, "int(16)")]
        [InlineData(EVariableType.INT32, 1u, false, "int(32)")]
        [InlineData(EVariableType.S64, 1u, false, "int(64)")]
        [InlineData(EVariableType.UB, 1u, false, "uint(8)")]
        [InlineData(EVariableType.UINT16, 1u, false, "uint(16)")]
        [InlineData(EVariableType.DSFTVarTypeUint32, 1u, false, "uint(32)")]
        [InlineData(EVariableType.U64, 1u, false, "uint(64)")]
        [InlineData(EVariableType.FLOAT32, 1u, true, "flt(32, IEEE)*")]
        [InlineData(EVariableType.FLOAT64, 0u, false, "flt(64, IEEE)")]
        public void ScalarTypeHasBaseNameAndNoTypedef(EVariableType type, uint dimension, bool pointer, string name)
        {
            TrcVariableType.Clear();
            TrcVariableType.ConfigIdAsPostfix = "_7";
            TrcVariableType t = TrcVariableType.GetTrcVariableType(type, dimension, pointer);
            // Scalars get their base type name without the config postfix and without a typedef.
            // Dimension 0 is reported as dimension 1.
            Assert.Equal((name, null, 1u), (t.Name, t.DefinitionCode, t.Dimension));
        }

        [Theory]
        [InlineData(EVariableType.UInt8, 8u, "", "FRCP_TFG_ArrayDT3_8", "uint(8)[8]")]
        [InlineData(EVariableType.ARRAY_OF_UINT8, 8u, "_7", "FRCP_TFG_ArrayDT3_8_7", "uint(8)[8]")]
        [InlineData(EVariableType.INT8, 2u, "", "FRCP_TFG_ArrayDT1_2", "int(8)[2]")]
        [InlineData(EVariableType.Double, 4u, "", "FRCP_TFG_ArrayDT10_4", "flt(64, IEEE)[4]")]
        public void ArrayTypeNameAndTypedef(EVariableType type, uint dimension, string postfix, string name, string def)
        {
            TrcVariableType.Clear();
            TrcVariableType.ConfigIdAsPostfix = postfix;
            TrcVariableType t = T(type, dimension);
            // Array types get a generated name that carries the current postfix, plus a typedef
            // line that maps the name to the base type and dimension.
            Assert.Equal((name, "typedef " + name + " " + def), (t.Name, t.DefinitionCode));
        }

        [Fact]
        public void RegistryListsEachArrayTypeOnceAndClearResetsItAndThePostfix()
        {
            TrcVariableType.Clear();
            T(EVariableType.UInt8, 8);
            T(EVariableType.UINT8, 8);
            TrcVariableType.GetTrcVariableType(EVariableType.U8, 8, true);
            T(EVariableType.UInt16, 2);
            // UInt8, UINT8 and a U8 pointer of dimension 8 share one array typedef, so the
            // registry lists it once. Scalars have no DefinitionCode and are filtered out.
            Assert.Equal(new[] { "FRCP_TFG_ArrayDT3_8", "FRCP_TFG_ArrayDT6_2" },
                TrcVariableType.TrcVariableTypes.Where(t => t.DefinitionCode != null).Select(t => t.Name).OrderBy(n => n, StringComparer.Ordinal));

            TrcVariableType.ConfigIdAsPostfix = "_7";
            // Clear empties the registry and also resets the postfix, so the next array name comes
            // without "_7".
            TrcVariableType.Clear();
            Assert.Empty(TrcVariableType.TrcVariableTypes);
            Assert.Equal("FRCP_TFG_ArrayDT3_8", T(EVariableType.UInt8, 8).Name);
        }
    }
}
