/*
 * Builds the tree of trace-file groups and variables for FlexRay PDUs on one channel, for either
 * the sending or the receiving side. The static GetPDUGroup is the entry point: it stores the bus
 * accessors in a static field, decides from sending ECUs and repeated short names whether each PDU
 * gets its own group or a parent group of timing-named children, and calls the private
 * constructors. The base constructor call runs the static GetGroupName helpers, so that static
 * field must be set before any PDUGroup is built. Each leaf constructor reads the connected ECU
 * frame and its triggering type, then adds a "Signals" group, one group per allowed feature and
 * finally the external parameters. Variable names are built from a direction prefix, an optional
 * short name, the frame timing string and an optional channel suffix. Field names of the receive
 * frame cache structure are reused when Rx feature variables are named.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using TorneTec.Hbc.Data;
using System.Linq;
using System.Text;
using System.Globalization;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    /// <summary>
    /// Represents a PDU group.
    /// </summary>
    internal class PDUGroup : Group
    {
        /// <summary>
        /// The receive frame CStructure.
        /// </summary>
        private readonly CStructure rxFrameData;

        /// <summary>
        /// The FlexRay channel name.
        /// </summary>
        private readonly EChName chName;

        /// <summary>
        /// The configuration type.
        /// </summary>
        private readonly EConfigType eConfigType;

        /// <summary>
        /// The HIL port with PDU config params.
        /// </summary>
        private readonly IObjectBase hilPortWithPDUConfigParams;

        /// <summary>
        /// The connected ECU frame.
        /// </summary>
        private readonly IObjectBase connectedEcuFrame;

        /// <summary>
        /// All bus abstraction entities (FlexRayDataModel.Interfaces) which are represented by
        /// the object of type <see cref="PDUGroup"/>.
        /// </summary>
        private readonly HilFrameWithPorts hilFrameWithPorts;

        /// <summary>
        /// The generator parameters.
        /// </summary>
        private readonly GeneratorParameters genParameters;

        /// <summary>
        /// The accessors providing the bus abstraction data.
        /// </summary>
        private readonly BDASAccessors bdasAcc;

        /// <summary>
        /// The frame triggering type.
        /// </summary>
        private readonly EFrameTriggeringType triggeringType;

        /// <summary>
        /// The KMatrix entities provider.
        /// </summary>
        private IKMatrixEntities kMatrixEntities;

        /// <summary>
        /// The BusCfg entities.
        /// </summary>
        private IBusCfgEntities busCfgEntities;

        /// <summary>
        /// The BDASAccessors managing all accessors of the bus data.
        /// </summary>
        private static BDASAccessors static_bdasAcc;

        /// <summary>
        /// Initializes a new instance of the <see cref="PDUGroup "/> class.
        /// </summary>
        /// <param name="genParameters">The generator parameter.</param>
        /// <param name="chName">The FlexRay channel name.</param>
        /// <param name="hilPDUs">The HIL PDUs.</param>
        /// <param name="eConfigType">Type of the configuration.</param>
        /// <param name="includeECUNameInGroupName">If set to true group name also contains the sending ECU name.</param>
        /// <param name="parent">The reference of the parent element.</param>
        private PDUGroup(GeneratorParameters genParameters, EChName chName, HilFrameWithPorts[] hilPDUs, EConfigType eConfigType, bool includeECUNameInGroupName, ITrcElement parent)
            : base(GetGroupName(hilPDUs, includeECUNameInGroupName), parent, ETrcElementType.SGroup)
        {
            // Parent constructor: the group takes the first PDU's short name, optionally followed
            // by the sending ECU name. Each PDU in the array becomes a leaf child, so PDUs that
            // share a short name sit side by side under one node.
            Group childGroup;
            foreach (HilFrameWithPorts hilPDU in hilPDUs)
            {
                // Timing is passed as true and the ECU name as false. Each child is therefore
                // named shortName_slot_baseCycle_repetition, which is what tells siblings with the
                // same short name apart.
                childGroup = new PDUGroup(genParameters, chName, hilPDU, eConfigType, true, false, this);
                AddChildElement(childGroup);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PDUGroup "/> class.
        /// </summary>
        /// <param name="genParameters">The generator parameter.</param>
        /// <param name="chName">The FlexRay channel name.</param>
        /// <param name="hilPDU">The HIL PDU.</param>
        /// <param name="eConfigType">Type of the configuration.</param>
        /// <param name="includeTimingInGroupName">If set to true group name also contains the timing string.</param>
        /// <param name="includeECUNameInGroupName">If set to true group name also contains the sending ECU name.</param>
        /// <param name="parent">The reference of the parent element.</param>
        private PDUGroup(GeneratorParameters genParameters, EChName chName, HilFrameWithPorts hilPDU, EConfigType eConfigType, bool includeTimingInGroupName, bool includeECUNameInGroupName, ITrcElement parent)
            : base(GetGroupName(hilPDU, includeTimingInGroupName, includeECUNameInGroupName), parent, ETrcElementType.GroupPDU)
        {
            // The base constructor has already built the group name from static_bdasAcc. From here
            // on the instance uses its own accessor reference, taken from the same generator
            // parameters.
            bdasAcc = genParameters.BdasAccessors;
            busCfgEntities = bdasAcc.BusCfgData.Entities;
            kMatrixEntities = bdasAcc.KMatrixData.Entities;

            hilFrameWithPorts = hilPDU;
            this.chName = chName;
            this.eConfigType = eConfigType;
            connectedEcuFrame = hilPDU.ECUFrame;
            this.genParameters = genParameters;
            // GetTriggeringType reads connectedEcuFrame, so that field must be assigned first.
            // IsDynamicPDU, IsEventTriggeredPDU and the sub-PDU timing fallbacks all depend on the
            // value stored here.
            triggeringType = GetTriggeringType();

            // Only the first connected HIL port is consulted for the per-PDU GenerateTRC flags in
            // CanFeatureGroupBeCreated. The frame is expected to have at least one connected port.
            hilPortWithPDUConfigParams = hilFrameWithPorts.ConnectedHilPorts[0];
            // This must run before CreateFeatureGroups, because the Rx feature variables are named
            // after fields of this structure through Helper.GetStructureArrayString.
            rxFrameData = CreateRxFrameCStructure();

            // Signal groups are created before feature groups, and external parameters are
            // attached last.
            CreateSignalGroups();
            CreateFeatureGroups();
            CreateExternalParameters();
        }

        /// <summary>
        /// Attaches frame properties to the group as name/value parameters. Apart from the
        /// controller short name and IsDynamicPDU, all values come from the K-matrix ECU frame
        /// connected to this HIL frame.
        /// </summary>
        private void CreateExternalParameters()
        {
            IKMatrixFrameData frameDataIfc = bdasAcc.KMatrixFrameIfc.Data;
            AddExternalParameter(new ExternalParameter("controllerRef", hilFrameWithPorts.ShortNameOfConnectedController));
            // The FIBEX id is passed as returned. The following frame properties are unwrapped
            // with .Value, so the ECU frame must have the sync, start-up, slot and cycle values
            // set.
            AddExternalParameter(new ExternalParameter("fibexId", frameDataIfc.FibexId.GetValue(connectedEcuFrame)));
            AddExternalParameter(new ExternalParameter("isSyncPDU", frameDataIfc.IsSyncFrame.GetValue(connectedEcuFrame).Value));
            AddExternalParameter(new ExternalParameter("isStartUpSyncPDU", frameDataIfc.IsStartUpFrame.GetValue(connectedEcuFrame).Value));
            // Derived from the frame triggering type through IsDynamicPDU, not read from the frame
            // data.
            AddExternalParameter(new ExternalParameter("isDynamicPDU", IsDynamicPDU));
            AddExternalParameter(new ExternalParameter("slotId", frameDataIfc.SlotId.GetValue(connectedEcuFrame).Value));
            AddExternalParameter(new ExternalParameter("baseCycle", frameDataIfc.BaseCycle.GetValue(connectedEcuFrame).Value));
            AddExternalParameter(new ExternalParameter("cycleRepetition", frameDataIfc.CycleRepetition.GetValue(connectedEcuFrame).Value));
        }

        /// <summary>
        /// Gets the PDU group.
        /// </summary>
        /// <param name="chName">The FlexRay channel name.</param>
        /// <param name="hilPDU">The HIL PDU.</param>
        /// <param name="eConfigType">Type of the configuration.</param>
        /// <returns>The PDU group.</returns>
        internal static IList<PDUGroup> GetPDUGroup(GeneratorParameters genParameters, EChName chName, HilFrameWithPorts[] hilPDU, EConfigType eConfigType, ITrcElement parent)
        {
            // The static helpers GetGroupName, GetSendingECUNameOfHilPDU and the channel checks
            // read static_bdasAcc. It is assigned here because the private constructors, which can
            // only be reached through this method, call them in their base initializer.
            static_bdasAcc = genParameters.BdasAccessors;
            IList<PDUGroup> pduGroups = new List<PDUGroup>();
            // Only the first PDU is examined. The result is true when top-level frames with its
            // short name are sent by more than one ECU on this channel, and in the sending case it
            // adds the ECU name to group names.
            bool hilFrameIsPerECUAndChannelGrouped = IsHilFrameSendFromMoreThanOneECU(hilPDU[0], chName);
            // Sending side: group names may carry the sending ECU name. The receiving branch below
            // always passes false for it.
            if (eConfigType == EConfigType.Sending)
            {
                // Several PDUs share this entry, so they are split by sending ECU. The
                // SortedDictionary keeps ECUs in name order, and PDUs within each ECU keep their
                // input order.
                if (hilPDU.Length > 1)
                {
                        var perECUGroupedHilFrames = GetHilPDUsGroupedBySendingECU(hilPDU);

                        foreach (var entry in perECUGroupedHilFrames)
                        {
                            // An ECU with a single PDU gets a leaf group. Timing is added to its
                            // name only if that ECU sends a frame with the same short name more
                            // than once on this channel. When timing is added, GetGroupName drops
                            // the ECU name.
                            if (entry.Value.Count == 1)
                            {
                                var pduGroup = new PDUGroup(genParameters, chName, entry.Value[0], eConfigType, IsHilPDUSendMoreThanOncePerECUandChannel(entry.Value[0], chName), hilFrameIsPerECUAndChannelGrouped, parent);
                                pduGroups.Add(pduGroup);
                            }
                            else
                            {
                                // The lists are created as List<HilFrameWithPorts> in
                                // GetHilPDUsGroupedBySendingECU, so this cast succeeds. The ECU's
                                // PDUs become timing-named children of a parent that may carry the
                                // ECU name.
                                var hilPDUList = entry.Value as List<HilFrameWithPorts>;
                                var pduGroup = new PDUGroup(genParameters, chName, hilPDUList.ToArray(), eConfigType, hilFrameIsPerECUAndChannelGrouped, parent);
                                pduGroups.Add(pduGroup);
                            }
                        }
                }
                else
                {
                  // Single PDU. If its ECU sends the same short name more than once on this
                  // channel, it is still wrapped in a parent group so that the one child gets a
                  // timing suffix. Otherwise a plain leaf is built.
                  bool PduSendMoreThanOncePerECUandChannel = IsHilPDUSendMoreThanOncePerECUandChannel(hilPDU[0], chName);

                  if (PduSendMoreThanOncePerECUandChannel)
                  {
                      var pduGroup = new PDUGroup(genParameters, chName, hilPDU, eConfigType, hilFrameIsPerECUAndChannelGrouped, parent);
                      pduGroups.Add(pduGroup);
                  }
                  else 
                  {
                      // Leaf without timing in the name. The ECU name is appended only when
                      // several ECUs send this short name on the channel.
                      var pduGroup = new PDUGroup(genParameters, chName, hilPDU[0], eConfigType, false, hilFrameIsPerECUAndChannelGrouped, parent);
                      pduGroups.Add(pduGroup);
                  }
                }
            }
            else
            {
                // Receiving side: several PDUs always go under one parent named after the first
                // PDU, without the ECU name, and each child is named by its timing.
                if (hilPDU.Length > 1)
                {
                        var pduGroup = new PDUGroup(genParameters, chName, hilPDU, eConfigType, false, parent);
                        pduGroups.Add(pduGroup);
                }
                else
                {
                  // Same test as on the sending side: a PDU sent more than once by its ECU on this
                  // channel is wrapped so its leaf gets a timing-based name.
                  bool PduSendMoreThanOncePerECUandChannel = IsHilPDUSendMoreThanOncePerECUandChannel(hilPDU[0], chName);

                  if (PduSendMoreThanOncePerECUandChannel)
                  {
                      var pduGroup = new PDUGroup(genParameters, chName, hilPDU, eConfigType, false, parent);
                      pduGroups.Add(pduGroup);
                  }
                  else 
                  {
                      var pduGroup = new PDUGroup(genParameters, chName, hilPDU[0], eConfigType, false, false, parent);
                      pduGroups.Add(pduGroup);
                  }
                }
            }

            return pduGroups;
        }

        /// <summary>
        /// Field list of the receive frame cache structure. Every field is 32 bits wide except
        /// xcp_p2p_handle, which is 16. The names crc_status, pdu_update, ignore_pdu_update_bit,
        /// rx_counter, switch_code and payload_length are looked up by GetVariablesForFeatureGroup,
        /// so renaming them changes the generated variable paths.
        /// </summary>
        private CStructure CreateRxFrameCStructure()
        {
            IList<FieldDefinition> fields = new List<FieldDefinition>
                {
                    new FieldDefinition(32, "cycle_hi_value"),
                    new FieldDefinition(32, "cycle_lo_value"),
                    new FieldDefinition(32, "enable"),
                    new FieldDefinition(32, "commit"),
                    new FieldDefinition(32, "switch_code"),
                    new FieldDefinition(32, "cyclic_switch_code"),
                    new FieldDefinition(32, "event_switch_code"),
                    new FieldDefinition(32, "payload_length"),
                    new FieldDefinition(32, "rx_status"),
                    new FieldDefinition(32, "tx_status"),
                    new FieldDefinition(32, "rx_update"),
                    new FieldDefinition(32, "pdu_update"),
                    new FieldDefinition(32, "ignore_pdu_update_bit"),
                    new FieldDefinition(32, "automatic_pdu_update_enable"),
                    new FieldDefinition(32, "crc_enable"),
                    new FieldDefinition(32, "crc_type"),
                    new FieldDefinition(32, "crc_status"),
                    new FieldDefinition(32, "commit_enable"),
                    new FieldDefinition(32, "slot_enable"),
                    new FieldDefinition(32, "raw_mask"),
                    new FieldDefinition(32, "raw_status"),
                    new FieldDefinition(32, "raw_data"),
                    new FieldDefinition(32, "tx_raw_data_src_switch"),
                    new FieldDefinition(32, "tx_trc_raw_data_enable"),
                    new FieldDefinition(32, "tx_trc_raw_data"),
                    new FieldDefinition(32, "data"),
                    new FieldDefinition(32, "old_data"),
                    new FieldDefinition(32, "uncommit"),
                    new FieldDefinition(16, "xcp_p2p_handle"),
                    new FieldDefinition(32, "xcp_p2p_handle2"),
                    new FieldDefinition(32, "xcp_tx_callback"),
                    new FieldDefinition(32, "xcp_rx_callback"),
                    new FieldDefinition(32, "xcp_tx_callback2"),
                    new FieldDefinition(32, "xcp_rx_callback2"),
                    new FieldDefinition(32, "rx_counter"),
                    new FieldDefinition(32, "rx_status_ext")
                };
            // The structure name comes from GetStructureName and depends on the PDU short name,
            // the frame timing and the channel.
            return new CStructure(GetStructureName(EPDUCStructureTypes.PDU_RX_CStruct), fields);
        }

        /// <summary>
        /// Builds the cache structure name. For example, a PDU-based FIBEX file in a multi-channel
        /// project on channel B gives FrameCache_&lt;HIL short name&gt;_&lt;timing&gt;_chB_in,
        /// while a single-channel, frame-based file gives FrameCache_&lt;timing&gt;_in. Any enum
        /// value other than PDU_RX_CStruct yields an empty string.
        /// </summary>
        private string GetStructureName(EPDUCStructureTypes eCStructureType)
        {
            StringBuilder sb = new StringBuilder();
            switch (eCStructureType)
            {
                case EPDUCStructureTypes.PDU_RX_CStruct:
                    sb.Append("FrameCache");
                    if (genParameters.IsPDUBasedFibexFile)
                    {
                        // The HIL frame's short name is used here. The feature variable names use
                        // the K-matrix short name of the ECU frame instead.
                        sb.Append("_" + hilFrameWithPorts.ShortName);
                    }
                    sb.Append("_" + Helper.GetTimingString(connectedEcuFrame, bdasAcc.KMatrixFrameIfc));
                    if (genParameters.IsMultChProject)
                    {
                        sb.Append("_" + GetChannelIdForFTComVariable());
                    }

                    sb.Append("_in");
                    break;
            }

            return sb.ToString();
        }

        /// <summary>
        /// Collects one HilSignalInstanceGroup per BusCfg signal instance under every relevant HIL
        /// port of this frame. They go into a "Signals" group, which is attached to this PDU group
        /// only when at least one signal was found.
        /// </summary>
        private void CreateSignalGroups()
        {
            Group signalGroup = new Group("Signals", this, ETrcElementType.SignalGroup);
          List<Group> signals = new List<Group>();

            SignalInstanceHandler signalInstance;
            HilSignalInstanceGroup hilSignalInstanceGroup;
            foreach (IObjectBase hilPort in hilFrameWithPorts.ConnectedHilPorts)
            {
              // The helper decides per port whether it contributes to trace generation. The data
              // type conversion setting is passed through from the generator parameters.
              if (Helper.PortIsRelevantForTRCGeneration(hilPort, true, false, genParameters.DataTypeConversionInCom, true))
              {
                foreach (IObjectBase hilSignalInstance in bdasAcc.BusCfgAbstractPortIfc.Relations.IsParentOfBusCfgSignalInstance.Children(hilPort))
                {
                    signalInstance = new SignalInstanceHandler(hilSignalInstance, hilPort, genParameters);
                    hilSignalInstanceGroup = new HilSignalInstanceGroup(genParameters, eConfigType, false, true, chName, signalInstance, signalGroup);
                    signals.Add(hilSignalInstanceGroup);
                }
              }
            }

            if (signals.Count > 0)
            {
                // Sorting by name with string.CompareTo, which is culture-sensitive, fixes the
                // child order. It also places equal names next to each other for the duplicate
                // check below.
                signals.Sort(delegate(Group g1, Group g2) { return g1.Name.CompareTo(g2.Name); });

                foreach (Group signal in signals)
                {
                    // When two signal instances produce the same group name, only the first one in
                    // sorted order is added.
                    if (signalGroup.ContainsGroupName(signal.Name))
                    {
                        continue;
                    }

                    signalGroup.AddChildElement(signal);
                }

                // With no signals, the "Signals" group built above is never attached to the tree.
                AddChildElement(signalGroup);
            }
        }

        private void CreateFeatureGroups()
        {
            // Enum.GetValues returns the feature values sorted by their numeric value. Feature
            // groups are therefore created in that order, each only if CanFeatureGroupBeCreated
            // allows it.
            EFeatureGroupNames[] featureGroupNames = (EFeatureGroupNames[])Enum.GetValues(typeof(EFeatureGroupNames));

            foreach (EFeatureGroupNames featureGroup in featureGroupNames)
            {
                if (CanFeatureGroupBeCreated(featureGroup))
                {
                    CreateFeatureGroup(featureGroup);
                }
            }
        }

        /// <summary>
        /// Creates one feature group, named by the enum text and typed by
        /// FeatureGroupType2ETrcElementType, then fills it with the variables for that feature. The
        /// group is attached even if the variable list is empty.
        /// </summary>
        private void CreateFeatureGroup(EFeatureGroupNames featureGroupType)
        {
            Group featureGroup = new Group(GlobalHelper.EnumToString(featureGroupType), this, FeatureGroupType2ETrcElementType(featureGroupType));

            IEnumerable<IVariable> variables = GetVariablesForFeatureGroup(featureGroupType, featureGroup);
            foreach (IVariable variable in variables)
            {
                featureGroup.AddChildElement(variable);
            }

            AddChildElement(featureGroup);
        }

        /// <summary>
        /// Maps a feature to its trace element type. CRCData, RawData and UpdateBit have Tx and Rx
        /// variants, Status is always Rx and TransmissionMode is always Tx. An enum value without a
        /// case throws InvalidEnumArgumentException.
        /// </summary>
        private ETrcElementType FeatureGroupType2ETrcElementType(EFeatureGroupNames featureGroupType)
        {
            bool isSendingPDU = IsSendingPDU;
            ETrcElementType result;

            switch (featureGroupType)
            {
                case EFeatureGroupNames.CRCData:
                    result = (isSendingPDU) ? ETrcElementType.TxCRCGroup : ETrcElementType.RxCRCGroup;
                    break;
                case EFeatureGroupNames.Enable:
                    result = ETrcElementType.EnableGroup;
                    break;
                case EFeatureGroupNames.RawData:
                    result = (isSendingPDU) ? ETrcElementType.TxRawDataGroup : ETrcElementType.RxRawDataGroup;
                    break;
                case EFeatureGroupNames.Status:
                    result = ETrcElementType.RxStatusGroup;
                    break;
                case EFeatureGroupNames.Trigger:
                    result = ETrcElementType.TriggerGroup;
                    break;
                case EFeatureGroupNames.UpdateBit:
                    result = (isSendingPDU) ? ETrcElementType.TxPDUUpdateBitGroup : ETrcElementType.RxPDUUpdateBit;
                    break;
                case EFeatureGroupNames.TransmissionMode:
                    result = ETrcElementType.TxTransmissionModeGroup;
                    break;
                default:
                    throw new InvalidEnumArgumentException(string.Format("Invalid parameter value: {0}", featureGroupType));
            }

            return result;
        }

        /// <summary>
        /// Builds the manipulation variables of one feature group. Most names share a common stem,
        /// for example DsFtcomTxFrame_&lt;timing&gt;, DsFtcomRxFrame_&lt;K-matrix short
        /// name&gt;_&lt;timing&gt; for PDU-based files, plus _chB in multi-channel projects on
        /// channel B. Suffixes such as _EnableManipulationData[0] are appended to that stem, while
        /// Rx status values point into the receive frame cache structure.
        /// </summary>
        private IEnumerable<IVariable> GetVariablesForFeatureGroup(EFeatureGroupNames featureGroupType, ITrcElement trcParent)
        {
            string prefix = (IsSendingPDU) ? "DsFtcomTxFrame" : "DsFtcomRxFrame";
            string shortNamePart = (genParameters.IsPDUBasedFibexFile) ? "_" + ShortName + "_" : "_";
            string commonVarName = prefix + shortNamePart + Helper.GetTimingString(connectedEcuFrame, bdasAcc.KMatrixFrameIfc);
            if (genParameters.IsMultChProject)
            {
                commonVarName += "_" + GetChannelIdForFTComVariable();
            }

            List<IVariable> variables = new List<IVariable>();
            string defaultValue;

            switch (featureGroupType)
            {
                // Dynamic PDUs start disabled ("0") when they have cyclic sub-PDUs and enabled
                // ("1") otherwise. Static PDUs take the configured InitSLModelStartSWEnable flag,
                // converted to "1" or "0".
                case EFeatureGroupNames.Enable:
                    if (IsDynamicPDU)
                    {
                        defaultValue = (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_SUB_PDU)) ? "0" : "1";
                    }
                    else
                    {
                        bool initSLModelStartSWEnable = bdasAcc.BusCfgFrameIfc.Data.InitSLModelStartSWEnable.GetValue(hilFrameWithPorts.HilFrame).Value;
                        defaultValue = Convert.ToInt32(initSLModelStartSWEnable).ToString();
                    }
                    // The same data slot [0] is labelled "Tx Enable" with the TxEnableGroup type
                    // for dynamic PDUs and "SW Enable" with the SwEnableGroup type otherwise.
                    IVariable enableSwitchVar = VariableFactory.CreateVariable(commonVarName + "_EnableManipulationData[0]", EVariableType.UINT32, trcParent, (IsDynamicPDU) ? ETrcElementType.TxEnableGroup : ETrcElementType.SwEnableGroup, genParameters, (IsDynamicPDU) ? "Tx Enable" : "SW Enable", true, defaultValue);
                    variables.Add(enableSwitchVar);

                    // Slot [1] holds the multiplexer switch code and exists only when cyclic
                    // sub-PDUs are present. If no default cyclic code is configured, the default
                    // is uint.MaxValue, written as 4294967295. The description lists the sorted
                    // codes, for example "Valid Values: 1, 3, 5;".
                    if (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_SUB_PDU))
                    {
                        uint defaultSwitchCode = GetDefaultSwitchCode(ESubPDUTriggeringType.CYCLIC_SUB_PDU);

                        IVariable muxIndexVar = VariableFactory.CreateVariable(commonVarName + "_EnableManipulationData[1]", EVariableType.UINT32, trcParent, ETrcElementType.MultEnableGroup, genParameters, "Multiplexer Switch Code", true, defaultSwitchCode.ToString());
                        muxIndexVar.SetDescription("Valid Values: " + GetCollectionAsStringList(GetSwitchCodes(ESubPDUTriggeringType.CYCLIC_SUB_PDU)) + ";");
                        variables.Add(muxIndexVar);
                    }

                    // The source switch is created without a default value argument, so
                    // VariableFactory's own default applies.
                    IVariable sourceSwitchVar = VariableFactory.CreateVariable(commonVarName + "_EnableManipulationControl[0]", EVariableType.UINT32, trcParent, ETrcElementType.EnableSourceSwitchGroup, genParameters, "Source Switch", true);
                    variables.Add(sourceSwitchVar);
                    break;
                // Trigger: slot [0] is the Tx trigger. A multiplexer code in slot [1] is added
                // when any sub-PDU has cyclic or event timing, and its default is the smaller of
                // the configured cyclic and event default codes.
                case EFeatureGroupNames.Trigger:
                    IVariable commitVar = VariableFactory.CreateVariable(commonVarName + "_CommitManipulationData[0]", EVariableType.UINT32, trcParent, ETrcElementType.CommitTriggerDispatchGroup, genParameters, "Tx Trigger", true);
                    variables.Add(commitVar);

                    if (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU))
                    {
                        uint defaultSwitchCode = GetDefaultSwitchCode(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU);
                        IVariable muxIndexVar = VariableFactory.CreateVariable(commonVarName + "_CommitManipulationData[1]", EVariableType.UINT32, trcParent, ETrcElementType.CommitTriggerDispatchMultSwCodeGroup, genParameters, "Multiplexer Switch Code", true, defaultSwitchCode.ToString());

                        // Example: event codes 2 and 4 with cyclic code 1 give "Valid Values:
                        // Event: 2, 4; Cyclic: 1;". The separating space is added only when both
                        // kinds exist.
                        StringBuilder description = new StringBuilder("Valid Values: ");
                        if (HasSubPDUs(ESubPDUTriggeringType.EVENT_SUB_PDU))
                        {
                            description.AppendFormat("Event: {0};", GetCollectionAsStringList(GetSwitchCodes(ESubPDUTriggeringType.EVENT_SUB_PDU)));
                        }

                        if (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_SUB_PDU))
                        {
                            if (HasSubPDUs(ESubPDUTriggeringType.EVENT_SUB_PDU))
                            {
                                description.Append(" ");
                            }
                            description.AppendFormat("Cyclic: {0};", GetCollectionAsStringList(GetSwitchCodes(ESubPDUTriggeringType.CYCLIC_SUB_PDU)));
                        }
                        muxIndexVar.SetDescription(description.ToString());
                        variables.Add(muxIndexVar);
                    }

                    IVariable commitSourceSwitchVar = VariableFactory.CreateVariable(commonVarName + "_CommitManipulationControl[0]", EVariableType.UINT32, trcParent, ETrcElementType.CommitTriggerDispatchSourceSwitchGroup, genParameters, "Source Switch", true);
                    variables.Add(commitSourceSwitchVar);
                    break;
                // CRC: the enable flag goes to slot [1] and the algorithm id to slot [0]. Both
                // defaults are read from the Tx or Rx BusCfg settings of the HIL frame, and the
                // type description lists the algorithm ids known to the generator settings.
                case EFeatureGroupNames.CRCData:
                    string defaultEnableValue = GetCRCEnableValue();
                    IVariable crcEnableVar = VariableFactory.CreateVariable(commonVarName + "_CRCManipulationData[1]", EVariableType.UINT32, trcParent, (IsSendingPDU) ? ETrcElementType.TxCRCEnableGroup : ETrcElementType.RxCRCEnableGroup, genParameters, "CRC Enable", true, defaultEnableValue);
                    variables.Add(crcEnableVar);

                    string defaultCRCAlgId = GetConfiguredCRCAlgId();
                    IVariable crcAlgIdVar = VariableFactory.CreateVariable(commonVarName + "_CRCManipulationData[0]", EVariableType.UINT32, trcParent, (IsSendingPDU) ? ETrcElementType.TxCRCTypeGroup : ETrcElementType.RxCRCTypeGroup, genParameters, "Type", true, defaultCRCAlgId);
                    crcAlgIdVar.SetDescription("Specified IDs: " + GetCollectionAsStringList(ValidCRCTypes));
                    variables.Add(crcAlgIdVar);

                    // Receiving PDUs also expose the crc_status field of the receive cache as an
                    // analog input, with the default "2".
                    if (!IsSendingPDU)
                    {
                        IVariable crcStatusVar = VariableFactory.CreateVariable(Helper.GetStructureArrayString("crc_status", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.CRCStatusGroup, genParameters, "Status", true, "2");
                        crcStatusVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(crcStatusVar);
                    }

                    IVariable crcSourceSwitchVar = VariableFactory.CreateVariable(commonVarName + "_CRCManipulationControl[0]", EVariableType.UINT32, trcParent, (IsSendingPDU) ? ETrcElementType.TXCRCSourceSwitchGroup : ETrcElementType.RxCRCSourceSwitch, genParameters, "Source Switch", true);
                    variables.Add(crcSourceSwitchVar);
                    break;
                // Sending PDUs get manipulation value, enable and source switch variables.
                // Receiving PDUs instead expose the pdu_update and ignore_pdu_update_bit fields of
                // the receive cache structure as analog inputs.
                case EFeatureGroupNames.UpdateBit:
                    if (IsSendingPDU)
                    {
                        IVariable puValueVar = VariableFactory.CreateVariable(commonVarName + "_PDUUpdateBitManipulationData[0]", EVariableType.UINT32, trcParent, ETrcElementType.ValueUpdateBitGroup, genParameters, "Value", true);

                        variables.Add(puValueVar);

                        IVariable puEnableVar = VariableFactory.CreateVariable(commonVarName + "_PDUUpdateBitManipulationData[1]", EVariableType.UINT32, trcParent, ETrcElementType.UpdateBitEnableGroup, genParameters, "Update Bit Enable", true);

                        variables.Add(puEnableVar);

                        IVariable puSourceSwitchVar = VariableFactory.CreateVariable(commonVarName + "_PDUUpdateBitManipulationControl[0]", EVariableType.UINT32, trcParent, ETrcElementType.UpdateBitSourceSwitchGroup, genParameters, "Source Switch", true);

                        variables.Add(puSourceSwitchVar);
                    }
                    else
                    {
                        IVariable puRxValueVar = VariableFactory.CreateVariable(Helper.GetStructureArrayString("pdu_update", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.RxUpdateBitValueGroup, genParameters, "Value", true);
                        puRxValueVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(puRxValueVar);

                        // With no IgnoreUpdateBit value configured, the default is "1".
                        string defaultValueIgnorePUBit = GetIgnoreUpdateBitValue();
                        IVariable puRXEnableVar = VariableFactory.CreateVariable(Helper.GetStructureArrayString("ignore_pdu_update_bit", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.RxUpdateBitIgnoreUpdateBitGroup, genParameters, "Ignore Update Bit", true, defaultValueIgnorePUBit);
                        puRXEnableVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(puRXEnableVar);
                    }
                    break;

                // Status is only reached for receiving PDUs, as CanFeatureGroupBeCreated enforces.
                // Error status and the receive counter are always added, the null-frame indicator
                // only for non-dynamic PDUs, and the current switch code only when sub-PDUs with
                // cyclic or event timing exist.
                case EFeatureGroupNames.Status:
                    IVariable stErrorVar = VariableFactory.CreateVariable(commonVarName + "_ErrorStatus", EVariableType.UINT32, trcParent, ETrcElementType.RxErrorStatus, genParameters, "Error", true);
                    stErrorVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                    variables.Add(stErrorVar);
                    IVariable stCounterVar = VariableFactory.CreateVariable(Helper.GetStructureArrayString("rx_counter", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.RxCounterStatus, genParameters, "Data Receive Counter", true);
                    stCounterVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                    variables.Add(stCounterVar);

                    if (!IsDynamicPDU)
                    {
                        IVariable stNullFrameVar = VariableFactory.CreateVariable(commonVarName + "_NullFrameIndicator", EVariableType.UINT32, trcParent, ETrcElementType.RxNullFrame, genParameters, "Nullframe", true);
                        stNullFrameVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(stNullFrameVar);
                    }

                    if (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU))
                    {
                        IVariable currentSwitchCode = VariableFactory.CreateVariable(Helper.GetStructureArrayString("switch_code", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.RxSwitchCodeStatus, genParameters, "Multiplexer Switch Code", true, "0");
                        currentSwitchCode.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(currentSwitchCode);
                    }
                    break;
                // Raw data arrays are sized by the frame's payload length. The variable name comes
                // from GetRawDataVariableName, not from the common stem built above.
                case EFeatureGroupNames.RawData:
                    string rawDataVarName = GetRawDataVariableName(IsSendingPDU, genParameters.IsPDUBasedFibexFile, genParameters.IsMultChProject);
                    uint payloadLength = Convert.ToUInt32(bdasAcc.KMatrixFrameIfc.Data.PayloadLength.GetValue(connectedEcuFrame).Value);
                    if (IsSendingPDU)
                    {
                        IVariable rawDataTXFrameArrayVar = VariableFactory.CreateVariable(rawDataVarName, TrcVariableType.GetTrcVariableType(EVariableType.ARRAY_OF_UINT8, payloadLength, true), trcParent, ETrcElementType.TxBytesRawData, genParameters, "Tx Bytes", true);
                        variables.Add(rawDataTXFrameArrayVar);

                        // The enable and source switch variables reuse the raw data name with
                        // _enable and _src_switch appended. The enable defaults to "1".
                        IVariable rawDataTXEnableVar = VariableFactory.CreateVariable(string.Format("{0}_enable", rawDataVarName), TrcVariableType.GetTrcVariableType(EVariableType.UINT32, 1, true), trcParent, ETrcElementType.RawDataEnableGroup, genParameters, "Raw Data Enable", true, "1");
                        variables.Add(rawDataTXEnableVar);

                        string rawDataTXSwitchVarName = string.Format("{0}_src_switch", rawDataVarName);
                        IVariable rawDataTXSourceSwitchVar = VariableFactory.CreateVariable(rawDataTXSwitchVarName, TrcVariableType.GetTrcVariableType(EVariableType.UINT32, 1, true), trcParent, ETrcElementType.RawDataSourceSwitchGroup, genParameters, "Source Switch", true);
                        variables.Add(rawDataTXSourceSwitchVar);
                    }
                    else
                    {
                        IVariable rawDataRXFrameArrayVar = VariableFactory.CreateVariable(rawDataVarName, TrcVariableType.GetTrcVariableType(EVariableType.ARRAY_OF_UINT8, payloadLength, true), trcParent, ETrcElementType.RxBytesRawData, genParameters, "Rx Bytes", true);
                        rawDataRXFrameArrayVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                        variables.Add(rawDataRXFrameArrayVar);

                        // The payload length value is exposed only when
                        // IsRXPayloadLengthManipulable is set. A missing setting counts as false,
                        // and the default is the configured payload length.
                        if (IsRXPayloadLengthManipulable)
                        {
                            IVariable payLoadLengthRXFrameModeVar = VariableFactory.CreateVariable(Helper.GetStructureArrayString("payload_length", rxFrameData), EVariableType.UINT32, trcParent, ETrcElementType.PayloadLengthValue, genParameters, "Payload Length Value", true, payloadLength.ToString());
                            payLoadLengthRXFrameModeVar.SetFlags(ETrcFlag.ANALOG_INPUT);
                            variables.Add(payLoadLengthRXFrameModeVar);
                        }
                    }
                    break;
                // Only sending PDUs reach this case, because CanFeatureGroupBeCreated requires the
                // Enable or Trigger feature, and both of those require sending. Without a default
                // transmission mode, the default value is an empty string.
                case EFeatureGroupNames.TransmissionMode:
                    if (IsSendingPDU)
                    {
                        string defaultValueManipVal = hilFrameWithPorts.DefaultTransmissionMode.HasValue ? hilFrameWithPorts.DefaultTransmissionMode.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;

                        IVariable pdutmValueVar = VariableFactory.CreateVariable(commonVarName + "_PDUTMManipulationData[0]", EVariableType.UINT32, trcParent, ETrcElementType.TransmissionModeValue, genParameters, "Value", true, defaultValueManipVal);
                        pdutmValueVar.SetDescription(GetTmValueDescription());

                        variables.Add(pdutmValueVar);

                        // The transmission mode source switch defaults to "0".
                        IVariable pdutmSourceSwitchVar = VariableFactory.CreateVariable(commonVarName + "_PDUTMManipulationControl[0]", EVariableType.UINT32, trcParent, ETrcElementType.TransmissionModeSourceSwitchGroup, genParameters, "Source Switch", true, "0");

                        variables.Add(pdutmSourceSwitchVar);
                    }
                    break;
            }
            return variables;
        }

        /// <summary>
        /// Builds the description of the transmission mode variable: one "value(label): kind[time
        /// s]" entry per transmission mode timing of the ECU frame, ordered by mode value and
        /// separated by "; ". For example, mode 0 with a cyclic time of 0.1 gives "0(False):
        /// Cyclic[0.1 s]".
        /// </summary>
        private string GetTmValueDescription()
        {
            StringBuilder sb = new StringBuilder();
            IKMatrixTransmissionModeTiming tmTimingIfc = kMatrixEntities.TransmissionModeTiming;
            IObjectBase frameForTmRelation = kMatrixEntities.Frame.Relations.IsParentOfKMatrixTransmissionModeDeclaration.Children(hilFrameWithPorts.ECUFrame).FirstOrDefault();

            // Used when the frame has no transmission mode declaration but the cluster defines
            // transmission modes and the frame has timed sub-PDUs. The text is then fixed, with
            // the HIL frame's LPDU timing shown in the event entry.
            if (frameForTmRelation == null && CommonDMChecker.ComClusterHasTransmissionModes(kMatrixEntities) && HasSubPDUs(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU))
            {
                return string.Format("0(False): None; 1(True): Sub-PDU Timing; 99(User Defined): Event[{0} s]", hilFrameWithPorts.LPDUTiming);
            }
            
            IEnumerable<IObjectBase> transmissionModes = kMatrixEntities.TransmissionModeDeclaration.Relations.IsParentOfKMatrixTransmissionModeTiming.Children(frameForTmRelation).OrderBy(el => tmTimingIfc.Data.TransmissionMode.GetValue(el));
            foreach (IObjectBase transmissionModeEntity in transmissionModes)
            {
                bool hasMixedValues = false;
                bool hasNoValues = false;
                uint? transmissionModeValue = tmTimingIfc.Data.TransmissionMode.GetValue(transmissionModeEntity);
                string tmStringRepres = GetStringRepresentationOfTransmissionModeValue(transmissionModeValue);
                IObjectBase cyclicTm = kMatrixEntities.TransmissionModeTiming.Relations.IsParentOfKMatrixCyclicControlledTiming.Children(transmissionModeEntity).FirstOrDefault();
                IObjectBase eventTm = kMatrixEntities.TransmissionModeTiming.Relations.IsParentOfKMatrixEventControlledTiming.Children(transmissionModeEntity).FirstOrDefault();
                string cycTimeValue = string.Empty;
                string eventTimeValue = string.Empty;
                // A cyclic timing child takes precedence, and event timing is read only when none
                // exists. Each takes the single time value if set, otherwise "min-max" when both
                // bounds are set, otherwise it stays empty.
                if (cyclicTm != null)
                {
                    double? cycTiming = kMatrixEntities.CyclicControlledTiming.Data.RepeatingTimeRangeValue.GetValue(cyclicTm);
                    if (!cycTiming.HasValue)
                    {
                        double? cycTimingMin = kMatrixEntities.CyclicControlledTiming.Data.RepeatingTimeRangeMinValue.GetValue(cyclicTm);
                        double? cycTimingMax = kMatrixEntities.CyclicControlledTiming.Data.RepeatingTimeRangeMaxValue.GetValue(cyclicTm);
                        if (cycTimingMin.HasValue && cycTimingMax.HasValue)
                        {
                            cycTimeValue = cycTimingMin.Value.ToString(CultureInfo.InvariantCulture) + "-" + cycTimingMax.Value.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        cycTimeValue = cycTiming.Value.ToString(CultureInfo.InvariantCulture);
                    }
                }
                else if (eventTm != null)
                {
                    double? evTiming = kMatrixEntities.EventControlledTiming.Data.DebounceTimeRangeValue.GetValue(eventTm);
                    if (!evTiming.HasValue)
                    {
                        double? evTimingMin = kMatrixEntities.EventControlledTiming.Data.DebounceTimeRangeMinValue.GetValue(eventTm);
                        double? evTimingMax = kMatrixEntities.EventControlledTiming.Data.DebounceTimeRangeMaxValue.GetValue(eventTm);
                        if (evTimingMin.HasValue && evTimingMax.HasValue)
                        {
                            eventTimeValue = evTimingMin.Value.ToString(CultureInfo.InvariantCulture) + "-" + evTimingMax.Value.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else
                    {
                        eventTimeValue = evTiming.Value.ToString(CultureInfo.InvariantCulture);
                    }
                }

                // A null mode value becomes an empty string in this concatenation.
                sb.Append(transmissionModeValue + tmStringRepres + ": ");
                string tmDesc = string.Empty;
                if (!string.IsNullOrEmpty(cycTimeValue))
                {
                    if (!string.IsNullOrEmpty(eventTimeValue))
                    {
                        tmDesc = "Mixed";
                        hasMixedValues = true;
                    }
                    tmDesc = "Cyclic";
                }
                else if(!string.IsNullOrEmpty(eventTimeValue))
                {
                    tmDesc = "Event";
                }
                else
                {
                    // A mode with neither cyclic nor event time is written as "None", with no
                    // bracketed time.
                    tmDesc = "None";
                    hasNoValues = true;
                }

                sb.Append(tmDesc);
                if (!hasNoValues)
                {
                    sb.Append("[");
                    if (hasMixedValues)
                    {
                        sb.Append(cycTimeValue + " s / " + eventTimeValue);
                    }
                    else
                    {
                        sb.Append(!string.IsNullOrEmpty(cycTimeValue) ? cycTimeValue : eventTimeValue);
                    }
                    sb.Append(" s]");
                }

                // Adds the separator after every entry except the last, found by reference
                // comparison with the last element of the ordered sequence.
                if (!ReferenceEquals(transmissionModeEntity, transmissionModes.Last()))
                {
                    sb.Append("; ");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Labels the well-known mode values: 0 is "(False)", 1 is "(True)" and 99 is "(User
        /// Defined)". Any other value, or null, gets no label.
        /// </summary>
        private string GetStringRepresentationOfTransmissionModeValue(uint? tmValue)
        {
            string tmStringRepresentation = string.Empty;
            switch (tmValue)
            {
                case 0:
                    tmStringRepresentation = "(False)";
                    break;
                case 1:
                    tmStringRepresentation = "(True)";
                    break;
                case 99:
                    tmStringRepresentation = "(User Defined)";
                    break;
            }
            return tmStringRepresentation;
        }

        /// <summary>
        /// When the frame carries sub-PDUs with cyclic or event timing, it counts as cyclic only if
        /// at least one of them is cyclic. Otherwise the frame's own triggering type decides.
        /// </summary>
        private bool IsCyclicTriggeredPDU
        {
            get
            {
                if (HasSubPDUs(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU))
                {
                    return HasSubPDUs(ESubPDUTriggeringType.CYCLIC_SUB_PDU);
                }
                else
                {
                    return (triggeringType == EFrameTriggeringType.Cyclic ||
                            triggeringType == EFrameTriggeringType.Fifo ||
                            triggeringType == EFrameTriggeringType.Hybrid ||
                            triggeringType == EFrameTriggeringType.NoTriggered);
                }
            }
        }

        /// <summary>
        /// True for the frame triggering types treated as event-driven here. Hybrid also counts as
        /// cyclic and dynamic, and Undefined counts as neither.
        /// </summary>
        private bool IsEventTriggeredPDU
        {
            get
            {
                return (triggeringType == EFrameTriggeringType.Hybrid ||
                    triggeringType == EFrameTriggeringType.None ||
                    triggeringType == EFrameTriggeringType.UserDefined_1 ||
                    triggeringType == EFrameTriggeringType.UserDefined_4 ||
                    triggeringType == EFrameTriggeringType.ValueChangeCyclic ||
                    triggeringType == EFrameTriggeringType.UserDefined_2 ||
                    triggeringType == EFrameTriggeringType.None_Event);
            }
        }

        /// <summary>
        /// A frame whose triggering type is Undefined, as when none is configured, is never
        /// dynamic. It then gets the SW Enable variant and the null-frame indicator.
        /// </summary>
        private bool IsDynamicPDU
        {
            get
            {
                return (triggeringType == EFrameTriggeringType.Cyclic ||
                    triggeringType == EFrameTriggeringType.Hybrid ||
                    triggeringType == EFrameTriggeringType.None ||
                    triggeringType == EFrameTriggeringType.ValueRepetitionCyclic ||
                    triggeringType == EFrameTriggeringType.UserDefined_1 ||
                    triggeringType == EFrameTriggeringType.ValueChangeCyclic);
            }
        }

        private bool IsSendingPDU
        {
            get
            {
                return eConfigType == EConfigType.Sending;
            }
        }

        /// <summary>
        /// The K-matrix short name of the connected ECU frame, used in PDU-based variable name
        /// stems.
        /// </summary>
        private string ShortName
        {
            get
            {
                return bdasAcc.KMatrixShortNameAccessor.GetValue(connectedEcuFrame);
            }
        }

        /// <summary>
        /// Rebuilds the full switch code list on every call, including the simulation check for
        /// every sub-PDU.
        /// </summary>
        private bool HasSubPDUs(ESubPDUTriggeringType subPDUTriggeringType)
        {
            return GetSwitchCodes(subPDUTriggeringType).Any();
        }

        private bool IsRXPayloadLengthManipulable
        {
            get
            {
                // A missing setting counts as false.
                bool? rxpayloadLengthManipulable = bdasAcc.BusCfgFrameIfc.Data.IsRXPayloadLengthManipulable.GetValue(hilFrameWithPorts.HilFrame);
                return rxpayloadLengthManipulable ?? false;
            }
        }

        private IEnumerable<int> ValidCRCTypes
        {
            get
            {
                // The valid CRC type ids are the keys of the generator settings' CRC algorithm
                // map.
                return genParameters.GeneratorSettings.CrcAlgorithms.Keys;
            }
        }

        /// <summary>
        /// Produces "ch" followed by the enum member name, for example "chB" for EChName.B.
        /// </summary>
        private string GetChannelIdForFTComVariable()
        {
            return "ch" + Convert.ToString(chName);
        }

        /// <summary>
        /// Name of a parent group: the first PDU's short name, plus "_&lt;sending ECU&gt;" when
        /// requested. An empty array throws IndexOutOfRangeException.
        /// </summary>
        private static string GetGroupName(HilFrameWithPorts[] hilPDUs, bool includeSendingECUName)
        {
            return hilPDUs[0].ShortName + (includeSendingECUName ? "_" + GetSendingECUNameOfHilPDU(hilPDUs[0].HilFrame) : string.Empty);
        }

        /// <summary>
        /// Name of a leaf group. With timing the name becomes shortName_slot_baseCycle_repetition,
        /// for example Pdu_5_0_4 for slot 5, base cycle 0 and repetition 4. Timing takes
        /// precedence, so when both flags are true, no ECU name is appended. The ECU frame is found
        /// through the HIL frame's first ECU frame reference, and First throws if there is none.
        /// </summary>
        private static string GetGroupName(HilFrameWithPorts hilPDU, bool includeTimingInGroupName, bool includeECUNameInGroupName)
        {
            IKMatrixFrameData frameDataIfc = static_bdasAcc.KMatrixFrameIfc.Data;
            StringBuilder sb = new StringBuilder();
            sb.Append(hilPDU.ShortName);
            if (includeTimingInGroupName)
            {
                IObjectBase ecuFrame = static_bdasAcc.BusCfgFrameIfc.Relations.ECUFrameRef.Children(hilPDU.HilFrame).First();
                sb.Append("_" + frameDataIfc.SlotId.GetValue(ecuFrame).Value);
                sb.Append("_" + frameDataIfc.BaseCycle.GetValue(ecuFrame).Value);
                sb.Append("_" + frameDataIfc.CycleRepetition.GetValue(ecuFrame).Value);
            }
            else if (includeECUNameInGroupName)
            {
                sb.Append("_" + GetSendingECUNameOfHilPDU(hilPDU.HilFrame));
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins the items with ", ". An empty collection gives an empty string, so descriptions
        /// end up as "Valid Values: ;".
        /// </summary>
        private static string GetCollectionAsStringList<T>(IEnumerable<T> collection)
        {
            StringBuilder sb = new StringBuilder();

            bool first = true;
            foreach (T elem in collection)
            {
                if (!first)
                {
                    sb.Append(", ");
                }

                sb.Append(elem.ToString());
                first = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Decides per feature whether its group is generated. The generate flags are read from the
        /// first connected HIL port, and an unset flag counts as false.
        /// </summary>
        private bool CanFeatureGroupBeCreated(EFeatureGroupNames eFeatureGroupNames)
        {
            bool result = false;
            IBusCfgOutPortData outPortDataIfc = bdasAcc.BusCfgOutPortIfc.Data;
            IBusCfgInPortData inPortDataIfc = bdasAcc.BusCfgInPortIfc.Data;
            IBusCfgAbstractPortData absPortDataIfc = bdasAcc.BusCfgAbstractPortIfc.Data; 

            switch (eFeatureGroupNames)
            {
                // Enable requires a sending PDU that counts as cyclic triggered, plus the TX
                // control flag.
                case EFeatureGroupNames.Enable:
                    if (eConfigType == EConfigType.Sending && IsCyclicTriggeredPDU)
                    {
                        result = outPortDataIfc.GenerateTRCPDUTXControlVariables.GetValue(
                                hilPortWithPDUConfigParams) ?? false;
                    }
                    break;
                // Trigger requires a sending PDU that is dynamic, event triggered or has a
                // transmission mode, plus the TX control flag.
                case EFeatureGroupNames.Trigger:
                    if (eConfigType == EConfigType.Sending)
                    { 
                        if (IsDynamicPDU || IsEventTriggeredPDU || hilFrameWithPorts.HasTransmissionMode)
                        {
                            result = outPortDataIfc.GenerateTRCPDUTXControlVariables.GetValue(hilPortWithPDUConfigParams) ?? false;
                        }
                    }
                    break;
                // CRC, update bit and raw data groups depend only on their port flags and are
                // built for both directions.
                case EFeatureGroupNames.CRCData:
                    result = absPortDataIfc.GenerateTRCPDUCRCVariables.GetValue(
                                hilPortWithPDUConfigParams) ?? false;
                    break;
                case EFeatureGroupNames.UpdateBit:
                    result = absPortDataIfc.GenerateTRCPDUUpdateBitVariables.GetValue(
                        hilPortWithPDUConfigParams) ?? false;
                    break;
                case EFeatureGroupNames.RawData:
                    result = absPortDataIfc.GenerateTRCPDURawDataVariables.GetValue(
                                hilPortWithPDUConfigParams) ?? false;
                    break;
                // Receive status is built only for receiving PDUs.
                case EFeatureGroupNames.Status:
                    if(eConfigType != EConfigType.Sending)
                    {
                      result = inPortDataIfc.GenerateTRCPDUReceiveStatusVariables.GetValue(
                                  hilPortWithPDUConfigParams) ?? false;
                    }
                    break;
                    // The nested calls go one level deep and cannot recurse further. The group
                    // then needs a transmission mode on the frame, or cluster-wide transmission
                    // modes together with timed sub-PDUs.
                    case EFeatureGroupNames.TransmissionMode:
                    if (CanFeatureGroupBeCreated(EFeatureGroupNames.Enable) || CanFeatureGroupBeCreated(EFeatureGroupNames.Trigger))
                    {
                         result = ((hilFrameWithPorts.HasTransmissionMode || (CommonDMChecker.ComClusterHasTransmissionModes(kMatrixEntities) && HasSubPDUs(ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU)))); 
                    }
                    break;
            }
            return result;
        }

        /// <summary>
        /// Groups HIL PDUs by sending ECU short name. PDUs whose ECU frame has no out port fall
        /// under the key Undefined_TX_ECU, and each list keeps the order of the input.
        /// </summary>
        private static IDictionary<string, IList<HilFrameWithPorts>> GetHilPDUsGroupedBySendingECU(IEnumerable<HilFrameWithPorts> hilPDUs)
        {
            IDictionary<string, IList<HilFrameWithPorts>> returnDict = new SortedDictionary<string, IList<HilFrameWithPorts>>();

            foreach (HilFrameWithPorts hilPDU in hilPDUs)
            {
                string ecuName = GetSendingECUNameOfHilPDU(hilPDU.HilFrame);
                IList<HilFrameWithPorts> listWithValues;

                if (!returnDict.ContainsKey(ecuName))
                {
                    listWithValues = new List<HilFrameWithPorts>();
                    listWithValues.Add(hilPDU);
                    returnDict.Add(ecuName, listWithValues);
                }
                else
                {
                    // The key is known to exist at this point, so TryGetValue returns the list
                    // created for the first PDU of that ECU.
                    returnDict.TryGetValue(ecuName, out listWithValues);
                    if (listWithValues != null)
                    {
                        listWithValues.Add(hilPDU);
                    }
                }
            }

            return returnDict;
        }

        /// <summary>
        /// Follows the HIL frame to its first ECU frame reference, then to the first K-matrix out
        /// port and that port's ECU, and returns the ECU's short name. The channel is not
        /// considered. An entity that the BusCfg frame interface cannot handle throws
        /// ArgumentException.
        /// </summary>
        private static string GetSendingECUNameOfHilPDU(IObjectBase hilPDU)
        {
            IBusCfgFrame busCfgFrameIfc = static_bdasAcc.BusCfgFrameIfc;
            IKMatrixFrame kMatrixFrameIfc = static_bdasAcc.KMatrixFrameIfc;
            IKMatrixAbstractPort absPortIfc = static_bdasAcc.KMatrixAbstractPortIfc;

            if (busCfgFrameIfc.CanHandleEntity(hilPDU))
            {
              IObjectBase ecuFrame = busCfgFrameIfc.Relations.ECUFrameRef.Children(hilPDU).First();
              IEnumerable<IObjectBase> ecuPorts = kMatrixFrameIfc.Relations.IsChildOfKMatrixOutPort.Children(ecuFrame);

                if (ecuPorts.Count() < 1)
                {
                    return "Undefined_TX_ECU";
                }
                else
                {
                  IObjectBase ecuPort = ecuPorts.First();
                  IObjectBase kMatrixECU = absPortIfc.Relations.IsChildOfKMatrixECU.Children(ecuPort).First();

                  return static_bdasAcc.KMatrixShortNameAccessor.GetValue(kMatrixECU);
                }
            }

            throw new ArgumentException("Element must be from Type HIL_FRAME");
        }

        /// <summary>
        /// Collects the switch codes of the sub-PDUs in the ECU frame's multiplexers. A sub-PDU
        /// counts only if it carries a signal mapped to this HIL frame, has a switch code and has
        /// timing of the requested kind. The result is sorted ascending, and sub-PDUs sharing a
        /// code appear more than once.
        /// </summary>
        private IEnumerable<int> GetSwitchCodes(ESubPDUTriggeringType subPDUTriggeringType)
        {
            List<int> switchCodes = new List<int>();

            foreach (IObjectBase multiplexer in bdasAcc.KMatrixFrameIfc.Relations.IsParentOfKMatrixFrameMultiplexer.Children(connectedEcuFrame))
            {
                foreach (IObjectBase subPDU in bdasAcc.KMatrixFrameMultiplexerIfc.Relations.IsParentOfKMatrixSubFrame.Children(multiplexer))
                {
                    if (IsECUsubPDUInSimulation(subPDU))
                    {
                        int? switchCode = bdasAcc.KMatrixSubFrameIfc.Data.SwitchCode.GetValue(subPDU);
                        if (switchCode != null)
                        {
                            switch (subPDUTriggeringType)
                            {
                                case ESubPDUTriggeringType.CYCLIC_SUB_PDU:
                                    if(!SubPDUHasCyclicTiming(subPDU))
                                    {
                                        // Inside a switch in a loop, continue skips to the next
                                        // sub-PDU, just as break would here.
                                        continue;
                                    }
                                    switchCodes.Add(switchCode.Value);
                                    break;
                                case ESubPDUTriggeringType.EVENT_SUB_PDU:
                                    if (!SubPDUHasEventTiming(subPDU))
                                    {
                                        continue;
                                    }
                                    switchCodes.Add(switchCode.Value);
                                    break;
                                case ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU:
                                    if (SubPDUHasEventTiming(subPDU) || SubPDUHasCyclicTiming(subPDU))
                                    {
                                        switchCodes.Add(switchCode.Value);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }

            switchCodes.Sort();
            return switchCodes;
        }

        /// <summary>
        /// An unset default counts as uint.MaxValue. For the combined case, Math.Min then picks
        /// whichever default is configured: cyclic 3 with event unset gives 3. If both are unset,
        /// the result is uint.MaxValue.
        /// </summary>
        private uint GetDefaultSwitchCode(ESubPDUTriggeringType subPDUTriggeringType)
        {
          uint defaultCyclicSwitchCode = bdasAcc.BusCfgFrameIfc.Data.DefaultCyclicSwitchCode.GetValue(hilFrameWithPorts.HilFrame) ?? uint.MaxValue;
          uint defaultEventSwitchCode = bdasAcc.BusCfgFrameIfc.Data.DefaultEventSwitchCode.GetValue(hilFrameWithPorts.HilFrame) ?? uint.MaxValue;
          switch (subPDUTriggeringType)
          {
            case ESubPDUTriggeringType.CYCLIC_SUB_PDU:
              return defaultCyclicSwitchCode;
            case ESubPDUTriggeringType.EVENT_SUB_PDU:
              return defaultEventSwitchCode;
            case ESubPDUTriggeringType.CYCLIC_OR_EVENT_SUB_PDU:
              return Math.Min(defaultCyclicSwitchCode, defaultEventSwitchCode);
            default:
              throw new ArgumentException("Invalid sub PDU frame triggering type: " + subPDUTriggeringType);
          }
        }

        /// <summary>
        /// A sub-PDU counts as simulated when one of its K-matrix signal instances is referenced by
        /// a BusCfg signal instance under any connected HIL port. First throws for a HIL signal
        /// without an ECU signal reference.
        /// </summary>
        private bool IsECUsubPDUInSimulation(IObjectBase subPDU)
        {
            IKMatrixSubFrame subFrameIfc = bdasAcc.KMatrixSubFrameIfc;
            IBusCfgAbstractPort absPortIfc = bdasAcc.BusCfgAbstractPortIfc;
            IBusCfgSignalInstance signalInstanceIfc = bdasAcc.BusCfgSignalInstanceIfc;

            // This enumerable is re-evaluated for every Contains check in the loops below.
            IEnumerable<IObjectBase> ecuSignalsFromECUSubPDU = subFrameIfc.Relations.IsParentOfKMatrixSignalInstance.Children(subPDU);

            foreach (IObjectBase hilPort in hilFrameWithPorts.ConnectedHilPorts)
            {
              IEnumerable<IObjectBase> hilSignals = absPortIfc.Relations.IsParentOfBusCfgSignalInstance.Children(hilPort);

              foreach (IObjectBase hilSignal in hilSignals)
              {
                IObjectBase ecuSignalFromHilSignal = signalInstanceIfc.Relations.ECUSignalInstanceRef.Children(hilSignal).First();
                if (ecuSignalsFromECUSubPDU.Contains(ecuSignalFromHilSignal))
                {
                  return true;
                }
              }
            }

            return false;
        }

        /// <summary>
        /// A sub-PDU's own triggering type wins when it is set: Cyclic, Fifo, Hybrid and
        /// NoTriggered count as cyclic. Without it, the frame's triggering type is tested against a
        /// separate list, which also includes ValueRepetitionCyclic and several UserDefined types.
        /// </summary>
        private bool SubPDUHasCyclicTiming(IObjectBase subPDU)
        {
            EFrameTriggeringType? frameTriggeringType = bdasAcc.KMatrixSubFrameIfc.Data.FrameTriggeringType.GetValue(subPDU);

            if (frameTriggeringType.HasValue)
            {
                if (frameTriggeringType != EFrameTriggeringType.Cyclic && frameTriggeringType != EFrameTriggeringType.Fifo &&
                    frameTriggeringType != EFrameTriggeringType.Hybrid && frameTriggeringType != EFrameTriggeringType.NoTriggered)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return (triggeringType == EFrameTriggeringType.Cyclic ||
                  triggeringType == EFrameTriggeringType.Fifo ||
                  triggeringType == EFrameTriggeringType.Hybrid ||
                  triggeringType == EFrameTriggeringType.ValueRepetitionCyclic ||
                  triggeringType == EFrameTriggeringType.UserDefined_3 ||
                  triggeringType == EFrameTriggeringType.UserDefined_1 ||
                  triggeringType == EFrameTriggeringType.UserDefined_4);
            }
        }

        /// <summary>
        /// With its own triggering type, a sub-PDU has event timing for None, Hybrid, None_Event or
        /// NoTriggered, so Hybrid and NoTriggered sub-PDUs count as both cyclic and event. Without
        /// it, IsEventTriggeredPDU decides.
        /// </summary>
        private bool SubPDUHasEventTiming(IObjectBase subPDU)
        {
            EFrameTriggeringType? frameTriggeringType = bdasAcc.KMatrixSubFrameIfc.Data.FrameTriggeringType.GetValue(subPDU);

            if (frameTriggeringType.HasValue)
            {
                if (frameTriggeringType != EFrameTriggeringType.None && frameTriggeringType != EFrameTriggeringType.Hybrid &&
                    frameTriggeringType != EFrameTriggeringType.None_Event && frameTriggeringType != EFrameTriggeringType.NoTriggered)
                {
                    return false;
                }

                return true;
            }
            else
            {
                return IsEventTriggeredPDU;
            }
        }

        /// <summary>
        /// Takes the ECU that owns the first out port of the PDU's ECU frame on the given channel.
        /// It then counts that ECU's frames on that channel with the PDU's short name, using
        /// case-sensitive string equality, and returns true on the second match. For example, a PDU
        /// sent in slot 5 and again in slot 12 on channel A gives a count of 2.
        /// </summary>
        private static bool IsHilPDUSendMoreThanOncePerECUandChannel(HilFrameWithPorts hilPDU, EChName chName)
        {
            IKMatrixAbstractPort kAbsPortIfc = static_bdasAcc.KMatrixAbstractPortIfc;
            IKMatrixECU kECUIfc = static_bdasAcc.KMatrixECUIfc;
            IKMatrixFrame kFrameIfc = static_bdasAcc.KMatrixFrameIfc;
            IList<IObjectBase> ecuPorts = new List<IObjectBase>();

            foreach (IObjectBase port in kFrameIfc.Relations.IsChildOfKMatrixOutPort.Children(hilPDU.ECUFrame))
            {
                if (IsECUPortConnectedWithCorrectChannel(port, chName))
                {
                    ecuPorts.Add(port);
                }
            }
            // An ECU frame with no out port on this channel is treated as sent at most once.
            if (ecuPorts.Count < 1)
            {
                return false;
            }
            IObjectBase ecuPort = ecuPorts[0];
            IObjectBase ecu = kAbsPortIfc.Relations.IsChildOfKMatrixECU.Children(ecuPort).First();
            int counter = 0;
            
            foreach (IObjectBase port in kECUIfc.Relations.IsParentOfKMatrixOutPort.Children(ecu))
            {
                if (IsECUPortConnectedWithCorrectChannel(port, chName))
                {
                  foreach (IObjectBase frame in kAbsPortIfc.Relations.IsParentOfKMatrixFrame.Children(port))
                  {
                    if (kFrameIfc.Data.ShortName.GetValue(frame).Equals(hilPDU.ShortName))
                    {
                        counter++;
                        if (counter > 1)
                        {
                            return true;
                        }
                    }
                  }
                }
            }
            return false;
        }

        /// <summary>
        /// EChName.B maps to 'B' and every other channel maps to 'A'. The port matches when any of
        /// its K-matrix channels has that FlexRay channel name.
        /// </summary>
        private static bool IsECUPortConnectedWithCorrectChannel(IObjectBase ecuPort, EChName chName)
        {
          char chn = (chName == EChName.B) ? 'B' : 'A';
          IKMatrixAbstractPort kPortIfc = static_bdasAcc.KMatrixAbstractPortIfc;
          IKMatrixChannelData kChannelData = static_bdasAcc.KMatrixChannelIfc.Data;

          foreach (IObjectBase ecuChannel in kPortIfc.Relations.IsChildOfKMatrixChannel.Children(ecuPort))
          {
            if (chn.Equals(kChannelData.FlexRayChannelName.GetValue(ecuChannel)))
            {
              return true;
            }
          }

          return false;
        }

        /// <summary>
        /// Finds all top-level K-matrix frames with the same short name as this PDU's ECU frame.
        /// When more than one exists, it collects the distinct ECUs that send them on the given
        /// channel and returns true for two or more. A single matching frame returns false without
        /// inspecting ports.
        /// </summary>
        private static bool IsHilFrameSendFromMoreThanOneECU(HilFrameWithPorts hilPDU, EChName chName)
        {
            IKMatrixFrame kFrameIfc = static_bdasAcc.KMatrixFrameIfc;
            IDataAccessor<string> shortNameAccessor = static_bdasAcc.KMatrixShortNameAccessor;
            IKMatrixAbstractPort kPortIfc = static_bdasAcc.KMatrixAbstractPortIfc;
            IObjectBase ecuFrameFromHilFrame = hilPDU.ECUFrame;
            IEnumerable<IObjectBase> topNodes = kFrameIfc.TopNodes;
            IList<IObjectBase> ecus = new List<IObjectBase>();

            IEnumerable<IObjectBase> ecuFrames = topNodes.Where(ecuFrame => shortNameAccessor.GetValue(ecuFrame).Equals(shortNameAccessor.GetValue(ecuFrameFromHilFrame)));
            if (ecuFrames.Count() > 1)
            {
                foreach (IObjectBase ef in ecuFrames)
                {
                  foreach (IObjectBase port in kFrameIfc.Relations.IsChildOfKMatrixOutPort.Children(ef))
                  {
                    if (IsECUPortConnectedWithCorrectChannel(port, chName))
                    {
                      foreach (IObjectBase ecu in kPortIfc.Relations.IsChildOfKMatrixECU.Children(port))
                      {
                          if (!ecus.Contains(ecu))
                          {
                              ecus.Add(ecu);
                          }
                      }
                    }
                  }
                }
            }
            return ecus.Count > 1;
        }

        /// <summary>
        /// Reads the Tx or Rx CRC algorithm id of the HIL frame as the default for the CRC type
        /// variable. With no id configured, the default is "0".
        /// </summary>
        private string GetConfiguredCRCAlgId()
        {
            IBusCfgFrameData busCfgFrameDataIfc = bdasAcc.BusCfgFrameIfc.Data;
            IDataAccessor<int?> getCrcAlgIdFromData = IsSendingPDU ? busCfgFrameDataIfc.TXCRCAlgorithmId : busCfgFrameDataIfc.RXCRCAlgorithmId;
            int? crcAlgId = getCrcAlgIdFromData.GetValue(hilFrameWithPorts.HilFrame);
            if (!crcAlgId.HasValue)
            {
                return "0";
            }
            else
            {
                return crcAlgId.Value.ToString();
            }
        }

        /// <summary>
        /// An unset CRC calculation flag counts as enabled, giving "1".
        /// </summary>
        private string GetCRCEnableValue()
        {
            IBusCfgFrameData busCfgFrameDataIfc = bdasAcc.BusCfgFrameIfc.Data;
            IDataAccessor<bool?> getEnableState = IsSendingPDU ? busCfgFrameDataIfc.TXCRCCalculationEnabled : busCfgFrameDataIfc.RXCRCCalculationEnabled;
            bool? enableState = getEnableState.GetValue(hilFrameWithPorts.HilFrame);
            return Convert.ToInt32(enableState ?? true).ToString();
        }

        private string GetIgnoreUpdateBitValue()
        {
            IBusCfgFrameData busCfgFrameDataIfc = bdasAcc.BusCfgFrameIfc.Data;
            return Convert.ToInt32(busCfgFrameDataIfc.IgnoreUpdateBit.GetValue(hilFrameWithPorts.HilFrame) ?? true).ToString();
        }

        /// <summary>
        /// Builds the raw data variable name. For example, a sending PDU in a frame-based file on
        /// channel B of a multi-channel project gives
        /// dsftcom_tx_frame_cache_&lt;timing&gt;_chB_raw_data, and PDU-based files insert the ECU
        /// frame's K-matrix short name before the timing.
        /// </summary>
        private string GetRawDataVariableName(bool isSending, bool isPDUBasedFibexFile, bool isMultiCh)
        {
            StringBuilder sb = new StringBuilder();
            if (isPDUBasedFibexFile)
            {
                sb.Append(string.Format("dsftcom_{0}_frame_cache_{1}_{2}", (isSending ? "tx" : "rx"), bdasAcc.KMatrixShortNameAccessor.GetValue(connectedEcuFrame), Helper.GetTimingString(connectedEcuFrame, bdasAcc.KMatrixFrameIfc)));
            }
            else
            {
                sb.Append(string.Format("dsftcom_{0}_frame_cache_{1}", (isSending ? "tx" : "rx"), Helper.GetTimingString(connectedEcuFrame, bdasAcc.KMatrixFrameIfc)));
            }
         
            if (isMultiCh)
            {
                sb.Append("_" + GetChannelIdForFTComVariable());
            }

            sb.Append("_raw_data");
            return sb.ToString();
        }

        /// <summary>
        /// A frame without a configured triggering type becomes Undefined. That value matches none
        /// of the cyclic, event or dynamic lists above.
        /// </summary>
        private EFrameTriggeringType GetTriggeringType()
        {
            EFrameTriggeringType? type = bdasAcc.KMatrixFrameIfc.Data.FrameTriggeringType.GetValue(connectedEcuFrame);
            return (type ?? EFrameTriggeringType.Undefined);
        }
    }
}
