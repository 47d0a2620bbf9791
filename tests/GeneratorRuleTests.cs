/*
 * Tests the choices a generator run makes about which groups and variables end up in the PDU-based
 * tree. Each test calls Generate on a named model, optionally with (object, property, value)
 * changes, takes the PDU-based or header output, walks to one group by path and compares joined
 * aliases, subgroup names or a header line. The physical-value tests check type, default and scale
 * together, so a change to the conversion rules shows up as one failing row.
 */
using System.Collections.Generic;
using System.Linq;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using Xunit;
using static TrcFileGenerator.Tests.TrcRun;

namespace TrcFileGenerator.Tests
{
    /// <summary>
    /// Rules inside a generator run that decide which groups and variables are written.
    /// </summary>
    public class GeneratorRuleTests
    {
        /// <summary>
        /// Joins the alias parameter of each variable in tree order with "|". The outer quotes are
        /// trimmed because AliasParameter writes its value wrapped in quotes.
        /// </summary>
        private static string Aliases(IGroup group)
        {
            return string.Join("|", group.Variables.Select(v => Param(v, "alias").Trim('"')));
        }

        /// <summary>
        /// The three rows cover each conversion-layer and setting combination. With "Model" every
        /// coded and physical variable is kept and there is no inspect subgroup. With "Com" only
        /// the physical or only the coded variables stay, and the matching Tx inspect subgroup
        /// appears.
        /// </summary>
        [Theory]
        [InlineData("Model", true, "Value|Dynamic Value|Physical Value|Dynamic Physical Value|Validity|Dynamic Validity|Countdown Value|Source Switch", null)]
        [InlineData("Com", true, "Physical Value|Dynamic Physical Value|Validity|Dynamic Validity|Countdown Value|Source Switch", "Tx Physical Value")]
        [InlineData("Com", false, "Value|Dynamic Value|Validity|Dynamic Validity|Countdown Value|Source Switch", "Tx Value")]
        public void TxValuesAreCodedPhysicalOrBothByConversionLayerAndSetting(string layer, bool usePhysical, string aliases, string inspected)
        {
            TrcRun run = Generate("base", ("hProject", "PhysicalDataTypeConversionLayer", layer), ("settings", "UsePhysicalDataType", usePhysical));
            IGroup temp = Find(run.Root(ETrcDataStructureType.PDUBased), "BusSystems/FlexRay/Sending/BCM/Channel A/BodyStatus/Signals/InteriorTemp_OUT");

            Assert.Equal(aliases, Aliases(temp));
            // SingleOrDefault fails on more than one subgroup and gives null when there are none,
            // which the "Model" row expects.
            Assert.Equal(inspected, temp.SubGroups.Select(Aliases).SingleOrDefault());
            IVariable physical = temp.Variables.FirstOrDefault(v => Param(v, "alias") == "\"Physical Value\"");
            if (physical != null && layer == "Com")
            {
                // Converted in COM: the physical value has its own type and default, and no scale.
                Assert.Equal("flt(32, IEEE)*", Param(physical, "type"));
                // In COM the physical default is stored directly as 20, so no scale parameter is
                // needed.
                Assert.Equal("20", Param(physical, "value"));
                Assert.Null(Param(physical, "scale"));
            }
            else if (physical != null)
            {
                // Converted by the model: the coded value with its coded default, scaled.
                Assert.Equal("uint(8)*", Param(physical, "type"));
                // The model-side variable keeps the coded default 120; with scale [0.5 -40] this
                // gives 120 × 0.5 − 40 = 20, the same value the COM row stores directly.
                Assert.Equal("120", Param(physical, "value"));
                Assert.Equal("[0.5 -40]", Param(physical, "scale"));
            }
        }

        [Fact]
        public void SlTxValueIsPhysicalOnlyWhereTheCodingHasAPhysicalType()
        {
            // SL block generation is switched on for the sending port, and both signals ask for a
            // physical SL type by default.
            TrcRun run = Generate("base", ("hProject", "PhysicalDataTypeConversionLayer", "Com"), ("hOutBCM_Body", "SLBlockGeneration", true),
                ("hsTemp", "DefaultSLDataType", "Physical"), ("hsDoor", "DefaultSLDataType", "Physical"));
            IGroup signals = Find(run.Root(ETrcDataStructureType.PDUBased), "BusSystems/FlexRay/Sending/BCM/Channel A/BodyStatus/Signals");

            // Both signals asked for Physical, but only InteriorTemp_OUT gets physical Tx and SL
            // variables. DoorState_OUT stays coded, so the setting has an effect only where the
            // coding has a physical type.
            Assert.Equal("Tx Physical Value|Available SL Physical Value", Aliases(Find(signals, "x/InteriorTemp_OUT/Tx Inspect")));
            Assert.Equal("Tx Value|Available SL Value", Aliases(Find(signals, "x/DoorState_OUT/Tx Inspect")));
        }

        /// <summary>
        /// Each row names one PDU and the exact order of its feature subgroups, so a change to the
        /// order also fails the test.
        /// </summary>
        [Theory]
        [InlineData("Sending/BCM/Channel A/BodyStatus", "Signals|Trigger|CRC Data|Raw Data|Transmission Mode")]
        [InlineData("Sending/BCM/Channel A/NM_BCM", "Signals|Enable|Trigger|CRC Data|Raw Data")]
        [InlineData("Receiving/BCM/Channel A/GatewayMux", "Signals|Update Bit|Status|Raw Data")]
        [InlineData("Monitoring/Gateway/Channel A/WheelSpeed", "Signals")]
        public void FeatureGroupsFollowDirectionTriggeringAndPortSwitches(string pdu, string groups)
        {
            TrcRun run = Generate("base");

            IGroup group = Find(run.Root(ETrcDataStructureType.PDUBased), "BusSystems/FlexRay/" + pdu);
            Assert.Equal(groups, string.Join("|", group.SubGroups.Select(g => g.Name)));
        }

        /// <summary>
        /// Three cases. With no changes the header says "True". Switching off raw-data,
        /// receive-status and update-bit variables on one receiving port gives "User Defined".
        /// Marking both receiving ports as not simulated gives "False".
        /// </summary>
        public static IEnumerable<object[]> IncludeCases()
        {
            yield return new object[] { new (string, string, object)[0], "True" };
            yield return new object[]
            {
                new (string, string, object)[]
                {
                    ("hInBCM_Mux", "GenerateTRCPDURawDataVariables", false),
                    ("hInBCM_Mux", "GenerateTRCPDUReceiveStatusVariables", false),
                    ("hInBCM_Mux", "GenerateTRCPDUUpdateBitVariables", false),
                },
                "User Defined",
            };
            yield return new object[]
            {
                new (string, string, object)[] { ("hInBCM_Mux", "IsSimulated", false), ("hInBCM_Wheel", "IsSimulated", false) },
                "False",
            };
        }

        [Theory]
        [MemberData(nameof(IncludeCases))]
        public void HeaderTellsWhetherSimulatedPortsIncludeSignalsAndPdus((string, string, object)[] changes, string included)
        {
            TrcRun run = Generate("base", changes);

            // The surrounding newlines make the match cover the whole header line, so a value that
            // only starts with the expected text does not pass.
            Assert.Contains("\n-- Include receiving data: " + included + "\n", run.Text("torneTecNodePDU.trc"));
        }
    }
}
