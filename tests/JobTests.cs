/*
 * Runs TrcFileGenerator.GenerateCode end to end on the "base" and "channels" models, with property
 * changes for single cases. The tests then check several outputs of the same run: the written .trc
 * texts, the PDU-based and signal-based group trees with their element types and external
 * parameters, and the host messages. Other tests check settings on their own: a round trip through
 * ISerializable, defaults for streams that lack newer keys, and the reset done by
 * ClearDataStructure. The last test checks how failures surface.
 */
using System.Linq;
using System.Runtime.Serialization;
using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Internal;
using Xunit;
using static TrcFileGenerator.Tests.TrcRun;

namespace TrcFileGenerator.Tests
{
    /// <summary>
    /// One test a job, through TrcFileGenerator.GenerateCode as the host calls it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Joins the names of a group's direct subgroups with "|", keeping the order the generator
        /// gave them.
        /// </summary>
        private static string Names(IGroup group)
        {
            return string.Join("|", group.SubGroups.Select(g => g.Name));
        }

        [Fact]
        public void PduBasedFileHoldsSectionsEcusChannelsPdusSignalsAndFeatures()
        {
            TrcRun run = Generate("base");
            string text = run.Text("torneTecNodePDU.trc");

            // The PDU-based file opens with a comment header.
            Assert.StartsWith("-- ", text);
            // Typedefs of array types must come before the first group that can use them, here the
            // Status group.
            Assert.True(text.IndexOf("typedef FRCP_TFG_ArrayDT3_8 uint(8)[8]\n") < text.IndexOf("group \"Status\""));
            // The PDU-based file is reported in the last host message. The signal-based file is
            // reported in the first one (see the signal-based test).
            Assert.EndsWith("flexraycom/torneTecNodePDU.trc", run.Messages.Last());
            IGroup root = run.Root(ETrcDataStructureType.PDUBased);
            Assert.Equal("Status|Monitoring|Receiving|Sending", Names(Find(root, "BusSystems/FlexRay")));
            IGroup body = Find(root, "BusSystems/FlexRay/Sending/BCM/Channel A/BodyStatus");
            // A sending PDU carries Trigger, CRC Data, Raw Data and Transmission Mode subgroups
            // next to its signals.
            Assert.Equal("Signals|Trigger|CRC Data|Raw Data|Transmission Mode", Names(body));
            Assert.Equal("DoorState_OUT|InteriorTemp_OUT", Names(Find(body, "x/Signals")));
            // The transmission-mode variable is a read-only uint(32) with value 1. Its description
            // lists both modes with their timings.
            Assert.Contains(
                "               DsFtcomTxFrame_BodyStatus_5_0_1_PDUTMManipulationData[0]\n               {\n                  type: uint(32)\n"
                + "                  value: 1\n                  flags: READONLY\n                  alias: \"Value\"\n"
                + "                  desc: \"0(False): Cyclic[0.1 s]; 1(True): Event[0.02 s]\"\n               }\n",
                text);
        }

        [Fact]
        public void PduGroupsFollowChannelsAndAreMergedBySendingEcuAndTiming()
        {
            TrcRun run = Generate("channels");
            IGroup flexRay = Find(run.Root(ETrcDataStructureType.PDUBased), "BusSystems/FlexRay");

            // PDUs sent on both channels go under a separate "Channel AB" group rather than under
            // Channel A and Channel B.
            Assert.Equal("Channel A|Channel AB|Channel B", Names(Find(flexRay, "x/Sending/ECU1")));
            Assert.Equal("Info_ECU1|Info_ECU2|Tick", Names(Find(flexRay, "x/Sending/ECU1/Channel A")));
            // Tick exists with two timings on Channel A, so both instances are merged under one
            // "Tick" group and named by their suffixes. Receiving "Speed" is grouped the same way.
            Assert.Equal("Tick_5_0_1|Tick_6_0_1", Names(Find(flexRay, "x/Sending/ECU1/Channel A/Tick")));
            Assert.Equal("Common", Names(Find(flexRay, "x/Sending/ECU1/Channel AB")));
            Assert.Equal("OnB", Names(Find(flexRay, "x/Sending/ECU1/Channel B")));
            Assert.Equal("Speed_7_0_1|Speed_8_0_1", Names(Find(flexRay, "x/Receiving/ECU2/Channel A/Speed")));
            // The raw-data variable of a PDU on both channels carries the "chAB" channel marker in
            // its name.
            Assert.Contains("dsftcom_tx_frame_cache_Common_1_0_1_chAB_raw_data\n", run.Text("torneTecNodePDU.trc"));
        }

        [Fact]
        public void SignalBasedFileSortsSignalsAndRawFramesIntoDynamicNmAndStatic()
        {
            TrcRun run = Generate("base");
            IGroup flexRay = Find(run.Root(ETrcDataStructureType.SignalBased), "BusSystems/FlexRay");

            // The sending BCM has no Dynamic group, because only its NM and static PDUs have
            // signals. Each raw frame sits next to the signals of its own segment.
            Assert.Equal("NM|Static", Names(Find(flexRay, "x/Sending/BCM")));
            Assert.Equal("NmVote_<BCM>_OUT|RAW_DATA_NM_BCM_80_0_1_TX", Names(Find(flexRay, "x/Sending/BCM/NM")));
            Assert.Equal("DoorState_OUT|InteriorTemp_OUT|RAW_DATA_BodyStatus_5_0_1_TX", Names(Find(flexRay, "x/Sending/BCM/Static")));
            Assert.Equal(
                "GwMode_IN|GwRequest_IN|WheelSpeedFL_IN|RAW_DATA_GatewayMux_10_1_4_RX|RAW_DATA_WheelSpeed_70_0_2_RX",
                Names(Find(flexRay, "x/Receiving/BCM/Dynamic")));
            // In the signal-based file the received raw frame is a fixed, mapped pointer to the
            // 4-byte array type.
            Assert.Contains(
                "         group \"RAW_DATA_WheelSpeed_70_0_2_RX\"\n            dsftcom_rx_frame_cache_WheelSpeed_70_0_2_raw_data\n"
                + "            {\n               type: FRCP_TFG_ArrayDT3_4*\n               flags: Fixed | Mapped\n",
                run.Text("torneTecNode.trc"));
            Assert.EndsWith("flexraycom/torneTecNode.trc", run.Messages.First());
        }

        /// <summary>
        /// The "channels" model uses channel B and the "base" row turns on SmartHIL hardware.
        /// Either way the signal-based file and tree are not produced, and the cycle counter in
        /// Status changes with the hardware.
        /// </summary>
        [Theory]
        [InlineData("channels", "hProject", false, "dsflexray_cycle_info[0]")]
        [InlineData("base", "hProject", true, "flexRayTRCCycleCount")]
        public void SignalBasedFileIsLeftOutWithChannelBOrSmartHil(string model, string projectRef, bool smartHil, string cycleCounter)
        {
            TrcRun run = Generate(model, (projectRef, "SmartHILHardwareSelected", smartHil));

            Assert.Null(run.Text("torneTecNode.trc"));
            Assert.Null(run.Root(ETrcDataStructureType.SignalBased));
            Assert.Contains("group \"Status\"\n   " + cycleCounter + "\n", run.Text("torneTecNodePDU.trc"));
        }

        /// <summary>
        /// Configuration id 0 shows as "ConfigId -" in the group name, but the postfix still
        /// carries "_0". Only the group label treats zero specially.
        /// </summary>
        [Theory]
        [InlineData(2, "ConfigId 2", "_2")]
        [InlineData(0, "ConfigId -", "_0")]
        public void MultipleBussesPutTheSectionsUnderTheConfigIdAndPostfixTheNames(int configId, string group, string postfix)
        {
            // Multi-bus preparation puts every section under a ConfigId group. It also appends the
            // postfix to file names, typedef names and variable names.
            TrcRun run = Generate("base", ("hProject", "PreparedForMultipleBussesOnCN", true), ("hProject", "ConfigurationId", configId));
            string text = run.Text("torneTecNodePDU" + postfix + ".trc");

            Assert.NotNull(run.Text("torneTecNode" + postfix + ".trc"));
            Assert.Equal("Status|Monitoring|Receiving|Sending", Names(Find(run.Root(ETrcDataStructureType.PDUBased), "BusSystems/FlexRay/" + group)));
            // The ConfigId group wraps the whole tree, so Status moves one indentation level
            // deeper.
            Assert.Contains("group \"" + group + "\"\n   group \"Status\"\n      rtiflexrayconfigTRCCycleCount" + postfix + "\n", text);
            Assert.Contains("typedef FRCP_TFG_ArrayDT3_8" + postfix + " uint(8)[8]\n", text);
            Assert.Contains("      FrameCache_WheelSpeed_70_0_2_in" + postfix + "[34]\n", text);
        }

        [Fact]
        public void DataStructuresGiveBothTreesWithElementTypesAndExternalParameters()
        {
            TrcRun run = Generate("base");
            IGroup pduRoot = run.Root(ETrcDataStructureType.PDUBased);

            // GetDataStructures returns the PDU-based structure before the signal-based one.
            Assert.Equal(
                new[] { ETrcDataStructureType.PDUBased, ETrcDataStructureType.SignalBased },
                run.Generator.GetDataStructures().Select(s => s.Type));
            Assert.Equal(ETrcElementType.BusSystems, pduRoot.ElementType);
            IGroup ecu = Find(pduRoot, "BusSystems/FlexRay/Sending/BCM");
            Assert.Equal(ETrcElementType.ECU, ecu.ElementType);
            // External parameters carry model identifiers alongside the TRC tree: the ECU id,
            // channel ids, the FIBEX id and controller of a PDU, and the PDU reference of a signal
            // instance.
            Assert.Equal("BCM", External(ecu, "ecuId"));
            Assert.Equal(false, External(ecu, "isXCPMaster"));
            IGroup channel = Find(ecu, "x/Channel A");
            Assert.Equal(ETrcElementType.ChannelA, channel.ElementType);
            Assert.Equal(new[] { "chA" }, External(channel, "connectedChannelIDs"));
            IGroup body = Find(channel, "x/BodyStatus");
            Assert.Equal(ETrcElementType.GroupPDU, body.ElementType);
            Assert.Equal("PDU_BodyStatus", External(body, "fibexId"));
            Assert.Equal("HIL_CC_A", External(body, "controllerRef"));
            Assert.Equal(true, External(body, "isSyncPDU"));
            IGroup mode = Find(pduRoot, "BusSystems/FlexRay/Receiving/BCM/Channel A/GatewayMux/Signals/GwMode_IN");
            Assert.Equal(ETrcElementType.HILSignalInstanceGroup, mode.ElementType);
            Assert.Equal("SUB_GwMode", External(mode, "pduRef"));
            Assert.Equal(false, External(mode, "isSended"));
            // Raw frames in the signal-based tree have their own element types. The group and its
            // value variable are typed separately.
            IGroup rawFrame = Find(run.Root(ETrcDataStructureType.SignalBased), "BusSystems/FlexRay/Receiving/BCM/Dynamic/RAW_DATA_WheelSpeed_70_0_2_RX");
            Assert.Equal(ETrcElementType.RxCachedFRHILRawDataBase, rawFrame.ElementType);
            Assert.Equal(ETrcElementType.RxTriggeredFRHILRawDataValue, rawFrame.Variables.First().ElementType);
        }

        [Fact]
        public void SettingsAreStoredAndRestoredThroughISerializable()
        {
            // The generator is built with a null callback. No code is generated here, so no
            // message is sent.
            var generator = new torneTec.FlexRayMM.TrcFileGenerator.TrcFileGenerator(null);
            generator.GeneratorSettings.Parameters["UsePhysicalDataType"].Value = true;
            generator.GeneratorSettings.Parameters["IncludeReceivingData"].Value = true;
            generator.GeneratorSettings.Parameters["GenerateDataTypeSuffix"].Value = false;
            generator.GeneratorSettings.Parameters["AbsolutePath"].Value = "/bench";
            var info = new SerializationInfo(typeof(TrcFileGeneratorSettings), new FormatterConverter());

            // The default StreamingContext is enough because the round trip reads only the
            // SerializationInfo entries.
            generator.GeneratorSettings.GetObjectData(info, default);
            var restored = new TrcFileGeneratorSettings(info, default);

            Assert.True(restored.UsePhysicalDataType);
            Assert.True(restored.IncludeReceivingData);
            // IncludeSendingData was never set, so it keeps its default false. RelativePath keeps
            // its default ".\flexraycom".
            Assert.False(restored.IncludeSendingData);
            Assert.False(restored.GenerateDataTypeSuffix);
            Assert.Equal("/bench", restored.AbsolutePath);
            Assert.Equal(@".\flexraycom", restored.RelativePath);
        }

        [Fact]
        public void SettingsOfAnOlderStreamFallBackToTheDocumentedValues()
        {
            var info = new SerializationInfo(typeof(TrcFileGeneratorSettings), new FormatterConverter());
            // These four string entries are present in every stream this test simulates. Only the
            // entries added below vary.
            foreach (string name in new[] { "Id", "Version", "RelativePath", "AbsolutePath" })
            {
                info.AddValue(name, string.Empty);
            }

            info.AddValue("UsePhysicalDataType", false);
            // The older stream has "IncludeReceivingSignals" but no "IncludeReceivingData", and
            // the restored setting takes the old value. GenerateDataTypeSuffix and CrcAlgorithms
            // are absent, so they fall back to true and an empty collection.
            info.AddValue("IncludeReceivingSignals", true);
            var restored = new TrcFileGeneratorSettings(info, default);

            Assert.True(restored.IncludeReceivingData);
            Assert.False(restored.IncludeSendingData);
            Assert.True(restored.GenerateDataTypeSuffix);
            Assert.Empty(restored.CrcAlgorithms);
        }

        [Fact]
        public void ClearDataStructureRestoresTheDefaultSettings()
        {
            TrcRun run = Generate("base");

            // ClearDataStructure also resets the settings parameters to their defaults, not just
            // the generated trees.
            run.Generator.ClearDataStructure();

            var parameters = run.Generator.GeneratorSettings.Parameters;
            Assert.Equal(false, parameters["UsePhysicalDataType"].Value);
            Assert.Equal(true, parameters["GenerateDataTypeSuffix"].Value);
            Assert.Equal(string.Empty, parameters["AbsolutePath"].Value);
            // CrcAlgorithms is held as a dictionary, so it is cast to IDictionary before checking
            // that it is empty.
            Assert.Empty((System.Collections.IDictionary)parameters["CrcAlgorithms"].Value);
        }

        [Theory]
        [InlineData("fWheel", "PayloadLength", null)]
        [InlineData("settings", "RelativePath", "model.json")]
        public void AMissingModelValueOrAnUnwritableFileEndsInIncompletedCodeGeneration(string objectRef, string name, object value)
        {
            // One row removes a required model value and the other changes where files are
            // written. Both failures reach the caller as IncompletedCodeGenerationException, which
            // keeps the original exception as its inner exception.
            Assert.Throws<IncompletedCodeGenerationException>(() => Generate("base", (objectRef, name, value)));
        }
    }
}
