/*
 * Generates the TRC description files for a FlexRay bus configuration. A PDU-based file is always
 * written; a signal-based file is written first, and only when channel B is unused and no SmartHIL
 * hardware is selected. GenerateCode builds GeneratorParameters and shares their BDAS accessors
 * through the static Helper, then WriteTrcFile builds a group tree, stores it as the root of the
 * matching data structure, writes it through TrcWriter and adds a header, and FlushFiles writes
 * the file out. The static TrcVariableType registry is cleared at the start of each file and read
 * by the header step at its end, so the two files must be built one after the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.AbstractGenerator;
using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.MessageManager.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Internal;
using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure;
using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated;
using System.Reflection;
using System.IO;
using System.Collections;

namespace torneTec.FlexRayMM.TrcFileGenerator
{
    /// <summary>
    /// Holds the PDU-based and signal-based data structures for its whole lifetime and fills their
    /// roots anew on every GenerateCode run.
    /// </summary>
    public class TrcFileGenerator : Generator
                                  , ITrcFileGenerator
    {
        /// <summary>
        /// The header receives one of these two versions, chosen by the pduBased flag in
        /// WriteTrcFile.
        /// </summary>
        private const string trcFileVersionSignal = "2.2";
        private const string trcFileVersionPDU    = "2.2";

        /// <summary>
        /// Rebuilt on each GenerateCode call; every tree-building method reads it, so none of them
        /// may run before GenerateCode.
        /// </summary>
        private GeneratorParameters genParameters;
        private BDASAccessors bdasAcc;

        /// <summary>
        /// Created once in the constructor; WriteTrcFile replaces its root element on each
        /// PDU-based run.
        /// </summary>
        private ITrcDataStructure                                          pduBasedDataStructure;
        /// <summary>
        /// Its root is only replaced when the signal-based file is generated, so after a run that
        /// skips that file it keeps whatever root it had before.
        /// </summary>
        private ITrcDataStructure                                          signalBasedDataStructure;
        /// <summary>
        /// Holds both structures, PDU-based first, and GetDataStructures hands out this same
        /// collection.
        /// </summary>
        private ICollection<ITrcDataStructure> trcDataStructures;

        /// <summary>
        /// Settings are set to defaults before the data structures are created; neither step needs
        /// the other.
        /// </summary>
        public TrcFileGenerator(SendMessage sendMessage)
            :
                base(sendMessage)
        {
            SetGeneratorSettingsToDefault();
            CreateDataStructures();
        }

        /// <summary>
        /// Both structures start without a root element; SetRootElement in WriteTrcFile supplies it
        /// later.
        /// </summary>
        private void CreateDataStructures()
        {
            trcDataStructures = new List<ITrcDataStructure>();
            
            pduBasedDataStructure = new TrcDataStructure(ETrcDataStructureType.PDUBased, null);
            signalBasedDataStructure = new TrcDataStructure(ETrcDataStructureType.SignalBased, null);

            trcDataStructures.Add(pduBasedDataStructure);
            trcDataStructures.Add(signalBasedDataStructure);
        }

        #region IGenerator
        /// <summary>
        /// Runs the whole generation, and any exception, including ones already wrapped by
        /// FlushFiles, comes out wrapped in a new IncompletedCodeGenerationException.
        /// </summary>
        public override void GenerateCode(IKMatrixData p_kMatrixData, IBusCfgData p_busCfgData)
        {
            try
            {
                // The busCfgData and kmatrixData fields used from here on belong to the base
                // Generator and are passed on to GeneratorParameters together with the current
                // Settings.
                base.GenerateCode(p_kMatrixData, p_busCfgData);

                genParameters = new GeneratorParameters(busCfgData, kmatrixData, Settings);

                bdasAcc = genParameters.BdasAccessors;
                // We must offer the bdasAcc to the Helper because we need it within the data structure generation
                // to get the TRCVariables, signal connected etc. and it would be more code refactoring to pass the
                // generatorParameters object and the taskType and etc.
                Helper.BDASAcc = bdasAcc;

                // When both conditions hold, the signal-based file is written and flushed before
                // the PDU-based one, so a failure there stops the PDU-based file from being
                // written.
                if (!CommonDMChecker.IsChannelB_Used(kmatrixData) &&
                    !CommonDMChecker.SmartHILHardwareSelected(busCfgData))
                {
                    // signal based file is only generated if the FR configuration does not use more than one channel
                    // and no SmartHIL hardware is selected.
                    FlushFiles(false, WriteTrcFile(false));
                }

                FlushFiles(true, WriteTrcFile(true));
            }
            catch (Exception e)
            {
                throw new IncompletedCodeGenerationException(e);
            }
        }
        #endregion

        #region private functions for trc generation

        /// <summary>
        /// Builds the tree for one file type, writes it into a new code file and returns that file
        /// unflushed; FlushFiles must follow.
        /// </summary>
        private ICodeFile WriteTrcFile(bool pduBased)
        {
            // Clear the global configuration variables, to prevent wrong trc files
            TrcVariableType.Clear();
            // Must come after Clear, which would otherwise discard the postfix setting for this
            // file.
            TrcVariableType.ConfigIdAsPostfix = genParameters.ConfigIdAsVariablePostfix;

            // Uses the same path that FlushFiles later reports in its info message.
            ICodeFile codeFile = m_CodeFileCreator.InstantiateCodeFile(EFileType.trc, GetFilePath(pduBased));

            // Every line the writer produces goes into the Code section of this code file, while
            // the header goes into the Comments section.
            AppendLine writeText = line => codeFile.AddCodeLine(ECodeSection.Code, line);
            TrcWriter writer = new TrcWriter(writeText, 3);


            // Create datastructure
            IGroup statusGroup = null;
            // Each of these may end up null: the create methods return null when no ECU yields a
            // group.
            IGroup monitoringE, receivingE, sendingE;

            // The tree always starts as BusSystems with a single FlexRay child; everything else
            // hangs below the FlexRay group or the ConfigId group.
            Group busSystemsGroup = new Group("BusSystems", null, ETrcElementType.BusSystems);
            Group flexRayGroup    = new Group("FlexRay", busSystemsGroup, ETrcElementType.FlexRayStructur );
            busSystemsGroup.AddChildElement(flexRayGroup);
            IGroup parentGroup = flexRayGroup;

            // With several buses an extra ConfigId group sits between FlexRay and the four
            // sections, and parentGroup points at it so the sections are added there.
            if (genParameters.ConfiguredForMultipleBusses == true)
            {
                IGroup configGroup = CreateConfigurationGroup(flexRayGroup, genParameters.ConfigId);
                flexRayGroup.AddChildElement(configGroup);
                parentGroup = configGroup;
            }

            // Null when no task-connected frames exist for any configuration type.
            statusGroup = CreateStatusGroup(flexRayGroup, pduBased);
            parentGroup.AddChildElement(statusGroup);
            
            if (pduBased)
            {
                // The three sections are built and added in the fixed order Monitoring, Receiving,
                // Sending, which is also the order they are written in.
                monitoringE = CreateTRCpduStructure("Monitoring", EConfigType.Monitoring, parentGroup, ETrcElementType.MonitoringStruct);
                receivingE = CreateTRCpduStructure("Receiving", EConfigType.Receiving, parentGroup, ETrcElementType.ReceivingStruct);
                sendingE = CreateTRCpduStructure("Sending", EConfigType.Sending, parentGroup, ETrcElementType.SendingStruct);

                parentGroup.AddChildElement(monitoringE);
                parentGroup.AddChildElement(receivingE);
                parentGroup.AddChildElement(sendingE);

                ((TrcDataStructure)pduBasedDataStructure).SetRootElement(busSystemsGroup);
            }
            else
            {
                // Same section order as the PDU-based branch, but filled from signal instances and
                // raw frames grouped per ECU.
                monitoringE = CreateTRCSignalStructure("Monitoring", EConfigType.Monitoring, parentGroup, ETrcElementType.MonitoringStruct);
                receivingE = CreateTRCSignalStructure("Receiving", EConfigType.Receiving, parentGroup, ETrcElementType.ReceivingStruct);
                sendingE = CreateTRCSignalStructure("Sending", EConfigType.Sending, parentGroup, ETrcElementType.SendingStruct);

                parentGroup.AddChildElement(monitoringE);
                parentGroup.AddChildElement(receivingE);
                parentGroup.AddChildElement(sendingE);

                ((TrcDataStructure)signalBasedDataStructure).SetRootElement(busSystemsGroup);
            }

            // Create TRC file content
            if (genParameters.ConfiguredForMultipleBusses)
            {
                // With several buses the whole ConfigId group is written in one call, so the
                // sections appear nested under it; otherwise the four sections are written one
                // after another without an enclosing group.
                writer.WriteTrcStructure(parentGroup);
            }
            else
            {
                writer.WriteTrcStructure(statusGroup);
                writer.WriteTrcStructure(monitoringE);
                writer.WriteTrcStructure(receivingE);
                writer.WriteTrcStructure(sendingE);
            }
            
            // Runs after the structure is written because the header lists the variable type
            // definitions registered in TrcVariableType since the Clear call above.
            WriteTRCFileHeader(codeFile, pduBased ? trcFileVersionPDU : trcFileVersionSignal);

            return codeFile;
        }

        /// <summary>
        /// All Ports that have no input relation to a task are ignored.
        /// If there aren't any ECUs with correct networkport relations, null is returned
        /// </summary>
        /// <param name="eConfigType"></param>
        /// <param name="structureName"></param>
        /// <returns></returns>
        private IGroup CreateTRCpduStructure(string structureName, EConfigType eConfigType, ITrcElement parentElement ,ETrcElementType trcElementType)
        {
            // Only ECUs that Helper reports as having a task-connected port for this configuration
            // type are visited, and ECUs that produce no channel group are dropped; if none
            // remains, the method returns null instead of an empty group.
            IGroup structureGroup = new Group(structureName, parentElement, trcElementType);

            // All ECUs with a Task-connected ECUPort: only these ecu will haven a structur in the trc file.
            IEnumerable<IObjectBase> ecusWithTaskConnectedPorts = Helper.GetECUsWithTaskConnectedPorts(bdasAcc.BusCfgData, eConfigType, genParameters.DataTypeConversionInCom);

            foreach (var ecu in ecusWithTaskConnectedPorts)
            {
                IGroup eCUGroup = CreateEcuGroup_PDUbased(ecu, eConfigType, structureGroup);
                if (eCUGroup != null)
                    structureGroup.AddChildElement(eCUGroup);
            }
            
            if (structureGroup.SubGroups.Count <= 0)
                return null;
            return structureGroup;
        }

        /// <summary>
        /// Returns null when none of the channel groups has content, so the caller can skip the ECU
        /// entirely.
        /// </summary>
        private IGroup CreateEcuGroup_PDUbased(IObjectBase ecu, EConfigType eConfigType, ITrcElement parent)
        {
            IKMatrixECU kmatrixECUAccessor = bdasAcc.KMatrixECUIfc;

            // create ecu group
            Group ecuGroup = new Group(kmatrixECUAccessor.Data.ShortName.GetValue(ecu), parent, ETrcElementType.ECU); // ETrcElementType.ECU
            // The ecuId and isXCPMaster parameters are attached to the ECU group for the writer to
            // use.
            ecuGroup.AddExternalParameter(new ExternalParameter("ecuId", kmatrixECUAccessor.Data.Id.GetValue(ecu)));
            // True only when this ECU's id equals the XCP master node id held in the generator
            // parameters.
            ecuGroup.AddExternalParameter(new ExternalParameter("isXCPMaster", kmatrixECUAccessor.Data.Id.GetValue(ecu).Equals(genParameters.XcpMasterNodeId)));
            
            // create A channel group
            IGroup aChannelGroup = CreateChannelGroup(EChName.A, ecu, eConfigType, ecuGroup);
            if(aChannelGroup != null)
                ecuGroup.AddChildElement(aChannelGroup);

            // The combined AB group exists only for sending, and only when more than one channel
            // is in use.
            if(eConfigType == EConfigType.Sending && CommonDMChecker.MoreThanOneChannelIsUsed(kmatrixData))
            {
                IGroup abChannelGroup = CreateChannelGroup(EChName.AB, ecu, eConfigType, ecuGroup);
                if (abChannelGroup != null)
                    ecuGroup.AddChildElement(abChannelGroup);
            }

            // create B channel group
            if (CommonDMChecker.IsChannelB_Used(kmatrixData))
            {
                IGroup bChannelGroup = CreateChannelGroup(EChName.B, ecu, eConfigType, ecuGroup);
                if (bChannelGroup != null)
                    ecuGroup.AddChildElement(bChannelGroup);
            }

            if(ecuGroup.SubGroups.Count > 0)
                return ecuGroup;
            return null;
        }

        private Group CreateChannelGroup(EChName chName, IObjectBase ecu, EConfigType eConfigType, ITrcElement parent)
        {
            // The name is "Channel " plus the enum name, for example "Channel AB" for EChName.AB.
            Group channelGroup = new Group("Channel " + chName, parent, EChName2ETrcElementType(chName));

            // The channel ids are attached as the connectedChannelIDs parameter, so the group
            // records which physical channels it covers.
            IList<string> chIDs = GetChannelIds(chName, genParameters.BdasAccessors.KMatrixData);
            channelGroup.AddExternalParameter(new ExternalParameter("connectedChannelIDs", chIDs));
            // A new factory is created for every channel group; it builds the PDU groups for this
            // ECU, channel and configuration type with this channel group as their parent.
            PDUGroupFactory pduGroupBuilder = new PDUGroupFactory(genParameters);
            IList<PDUGroup> pduGroups = pduGroupBuilder.CreatePDUGroups(ecu, chName, eConfigType, channelGroup);

            // AddChildElement may only be allowed here if we are sure that the PDUGroups arent abandoned when empty
            foreach (var pduGroup in pduGroups)
                channelGroup.AddChildElement(pduGroup);
            // A channel without PDU groups yields null so the ECU-level check can drop it.
            if (channelGroup.SubGroups.Count > 0)
                return channelGroup;
            return null;
        }

        /// <summary>
        /// return the ids of the channel ids that a written in the attribute "connectedChannelIDs" for the TrcVariable.
        /// We need this, because the TRC group or variable may contain the channelA and B but the ecu just send
        /// on one channel.
        /// </summary>
        /// <param name="chName"></param>
        /// <param name="ecuNetworkData"></param>
        /// <returns></returns>
        private static IList<string> GetChannelIds(EChName chName, IKMatrixData ecuNetworkData)
        {
            // For AB both names are searched, A first and then B, so for example channels named A
            // with id 1 and B with id 2 give the list 1, 2; a channel can match only one name, so
            // no id appears twice.
            IList<string> chIds = new List<string>();
            string[] activeChannelNames = chName.Equals(EChName.AB)
                ? new string[] { EChName.A.ToString(), EChName.B.ToString() }
                : new string[] { chName.ToString() };

            IKMatrixChannel channelData = ecuNetworkData.Entities.Channel;
            foreach (string activeChannelName in activeChannelNames)
            {
                // Filter all channels for A or/and B
                foreach (var channel in channelData.TopNodes)
                {
                    // The channel name value is compared as its ToString text against the enum
                    // name with ordinal, case-sensitive string equality; an unmatched name adds
                    // nothing, and the list may end up empty.
                    string connectedChannelToTheEcu = channelData.Data.FlexRayChannelName.GetValue(channel).ToString();
                    if (activeChannelName.Equals(connectedChannelToTheEcu))
                    {
                        chIds.Add(channelData.Data.Id.GetValue(channel));
                    }
                }
            }

            return chIds;
        }

        /// <summary>
        /// Every value other than A and B, AB included, maps to ChannelAB.
        /// </summary>
        private static ETrcElementType EChName2ETrcElementType(EChName chName)
        {
            switch (chName)
            {
                case EChName.A: return ETrcElementType.ChannelA;
                case EChName.B: return ETrcElementType.ChannelB;
                default: return ETrcElementType.ChannelAB;
            }
        }

        /// <summary>
        /// This method returns a TRC element that can be written to the TRC file. Regardless of whether multiple
        /// buses have been configured, this group contains the structute of the monitoring, receiving or sending
        /// TRC file section.
        /// </summary>
        /// <param name="structureName"></param>
        /// <param name="configType"></param>
        /// <returns></returns>
        private IGroup CreateTRCSignalStructure(string structureName, EConfigType configType, ITrcElement parent, ETrcElementType trcElementType)
        {
            // ECUs whose provider list stayed empty are skipped; returns null when no ECU is left.
            Group structureGroup = new Group(structureName, parent, trcElementType);

            foreach (var ecuSignals in GetAllSignalsAndRawFrames(configType))
            {
                if (ecuSignals.Value.Count > 0)
                    structureGroup.AddChildElement(CreateEcuGroup_SignalBased(ecuSignals.Key, ecuSignals.Value, configType, structureGroup));
            }

            if (structureGroup.SubGroups.Count <= 0)
                return null;
            return structureGroup;
        }

        /// <summary>
        /// Sorts each provider into Static, NM or Dynamic and returns an ECU group holding the
        /// non-empty ones in the order Dynamic, NM, Static.
        /// </summary>
        private IGroup CreateEcuGroup_SignalBased(IObjectBase ecu, IEnumerable<IFrameParameterProvider> frameParameterProviders, EConfigType configType, ITrcElement parent)
        {
            Group dynamicGroup = new Group("Dynamic", parent, ETrcElementType.Dynamic);
            Group staticGroup = new Group("Static", parent, ETrcElementType.Static);
            Group nMGroup = new Group("NM", parent, ETrcElementType.NM);

            // Frame length is written for raw frames only in the Sending section.
            bool writeFramelength = (configType == EConfigType.Sending);
            foreach (var frameParameterProvider in frameParameterProviders)
            {
                IGroup group;
                // Signal instances become HilSignalInstanceGroup entries and every other provider
                // is cast to FrameHandler; a provider of any other type would make that cast
                // throw.
                if (frameParameterProvider is SignalInstanceHandler)
                {
                    group = new HilSignalInstanceGroup(genParameters, configType, Settings.GenerateDataTypeSuffix, false, EChName.A, (SignalInstanceHandler)frameParameterProvider, parent);
                }
                else
                {
                    group = new HilRawFrameGroup(genParameters, ((FrameHandler)frameParameterProvider).HilFrame, writeFramelength, parent);
                }
                // Static triggering is checked first, so a static frame flagged as NM still goes
                // to Static; NM applies only to non-static frames.
                if (frameParameterProvider.FrameTriggeringType == EFrameTriggeringType.Static)
                {
                    // A group whose name already exists in the target section is skipped, so with
                    // the sorted input the earlier entry of two equally named ones is kept.
                    if (!staticGroup.ContainsGroupName(group))
                        staticGroup.AddChildElement(group);
                }
                else if (frameParameterProvider.IsNM)
                {
                    if(!nMGroup.ContainsGroupName(group))
                        nMGroup.AddChildElement(group);
                }
                else
                {
                    if(!dynamicGroup.ContainsGroupName(group))
                        dynamicGroup.AddChildElement(group);
                }
            }

            // The ECU group is named after the ECU short name read through the short-name
            // accessor.
            Group parentGroup = new Group(bdasAcc.KMatrixShortNameAccessor.GetValue(ecu), parent, ETrcElementType.ECU);
            if (dynamicGroup.SubGroups.Count > 0)
                parentGroup.AddChildElement(dynamicGroup);
            if (nMGroup.SubGroups.Count > 0)
                parentGroup.AddChildElement(nMGroup);
            if (staticGroup.SubGroups.Count > 0)
                parentGroup.AddChildElement(staticGroup);

            return parentGroup;
        }

        private void WriteTRCFileHeader(ICodeFile codeFile, string trcFileVersion)
        {
            // The version shown in the header comes from the assembly that defines this object's
            // runtime type.
            AssemblyName assemblyName = new AssemblyName(GetType().Assembly.FullName);
            // Fills the resource template with eight values: version, current time as weekday,
            // month, day, time and year in invariant culture, the include values for receiving
            // then sending ports, the physical data type setting, the file name, the TRC version
            // and the current year.
            var content = string.Format(Resources.TrcHeader,
                                        assemblyName.Version,
                                        DateTime.Now.ToString("ddd MMM dd HH:mm:ss yyyy", System.Globalization.CultureInfo.InvariantCulture.DateTimeFormat),
                                        GetIncludeParameterValue(false),
                                        GetIncludeParameterValue(true),
                                        Settings.UsePhysicalDataType,
                                        codeFile.FileName,
                                        trcFileVersion,
                                        DateTime.Now.Year);
            codeFile.AddCodeLine(ECodeSection.Comments, content);

            // Empty definitions are skipped, the rest are sorted with the default string comparer
            // and written one per line, and a blank line follows only when at least one definition
            // was written.
            List<string> variableTypeDefinitions = new List<string>();
            foreach (var variableType in TrcVariableType.TrcVariableTypes)
            {
                if (!string.IsNullOrEmpty(variableType.DefinitionCode))
                    variableTypeDefinitions.Add(variableType.DefinitionCode);
            }
            variableTypeDefinitions.Sort();
            foreach (var code in variableTypeDefinitions)
            {
                codeFile.AddCodeLine(ECodeSection.Comments, code);
            }
            if (variableTypeDefinitions.Count > 0)
            {
                codeFile.AddCodeLine(ECodeSection.Comments, "");                
            }
        }

        /// <summary>
        /// Returns null when no configuration type has task-connected frames; this check uses the
        /// signal and raw-frame lookup even when the PDU-based file is being built.
        /// </summary>
        private IGroup CreateStatusGroup(ITrcElement parent, bool pduBased)
        {
            bool smartHILConfigured = CommonDMChecker.SmartHILHardwareSelected(bdasAcc.BusCfgData);

            Group statusGroup = null;
            if (AreFramesConnectedWithTask())
            {
                statusGroup = new Group("Status", parent, ETrcElementType.StatusGroup);

                string variableName;
                // Without SmartHIL the cycle counter variable is "dsflexray_cycle_info[0]" when
                // the config id postfix is empty and "rtiflexrayconfigTRCCycleCount" otherwise;
                // with SmartHIL it is always "flexRayTRCCycleCount".
                if (!smartHILConfigured)
                {
                    variableName = string.IsNullOrEmpty(genParameters.ConfigIdAsVariablePostfix)
                                 ? "dsflexray_cycle_info[0]"
                                 : "rtiflexrayconfigTRCCycleCount";
                }
                else
                    variableName = "flexRayTRCCycleCount";
                Variable cycleCounterVariable = VariableFactory.CreateVariable(variableName,
                                                                                  EVariableType.UB,
                                                                                  statusGroup,
                                                                                  ETrcElementType.TrcVariable,
                                                                                  genParameters,
                                                                                  "Cycle counter (absolute)",
                                                                                  pduBased);
                // The counter is marked with the OnlyTrcOnChange and NoRecording flags before
                // being added to the status group.
                cycleCounterVariable.SetFlags(ETrcFlag.OnlyTrcOnChange | ETrcFlag.NoRecording);
                statusGroup.AddChildElement(cycleCounterVariable);
            }
            return statusGroup;
        }

        private static Group CreateConfigurationGroup(ITrcElement parent, string configId)
        {
            // Config id "0" is shown as "ConfigId -", any other id as is, for example "5" gives
            // "ConfigId 5"; a null id throws a NullReferenceException here.
            string name = configId.Equals("0")
                              ? "ConfigId " + "-"
                              : "ConfigId " + configId;
            return new Group(name,
                             parent,
                             ETrcElementType.ConfigurationStruct);
        }

        /// <summary>
        /// The info message is sent only when FlushCode succeeds, and the given code files are
        /// deleted from the creator in every case, also when flushing throws.
        /// </summary>
        private void FlushFiles(bool pduBased, params ICodeFile[] codeFiles)
        {
            try
            {
                m_CodeFileCreator.FlushCode();

                m_SendMessage.Invoke(MessageIDList.eMessageID_AbstractGenerator_Show_Info_Text,
                                     MessagePriority.eMessagePriority_Medium,
                                     this,
                                     new object[] { GetFilePath(pduBased) });
            }
            catch (IncompletedCodeGenerationException e)
            {
                throw new IncompletedCodeGenerationException(e);
            }
            finally
            {
                foreach (var codeFile in codeFiles)
                {
                    m_CodeFileCreator.DeleteCodeFile(codeFile);
                }

            }
        }
        #endregion

        #region Auxilary methods

        /// <summary>
        /// Data structure key: ecu, value: signals/Ports that belongs to the ecu
        /// </summary>
        /// <param name="configType">describes whether only frames for monitoring or the receiver or the sender should be added</param>
        /// <returns></returns>
        private IDictionary<IObjectBase, List<IFrameParameterProvider>> GetAllSignalsAndRawFrames(EConfigType configType)
        {
            // Maps each ECU to the signal instances and raw frames of its task-connected ports for
            // the given configuration type, building a fresh dictionary on every call.
            Dictionary<IObjectBase, List<IFrameParameterProvider>> allSignalsInECUs = new Dictionary<IObjectBase, List<IFrameParameterProvider>>();

            foreach (IObjectBase specificPort in Helper.GetHilPortsConnectedWithATask(genParameters.BdasAccessors.BusCfgData, configType))
            {
                // The ECU is the first child of the port's ECURef relation; a port without one
                // makes First throw an InvalidOperationException.
                IObjectBase ecuOfPort = bdasAcc.BusCfgAbstractPortIfc.Relations.ECURef.Children(specificPort).First();
                // The ECU entry is created before the relevance checks, so a port that contributes
                // nothing still leaves its ECU in the dictionary with an empty list.
                List<IFrameParameterProvider> frameParameterProviders = GetFrameParameterProvidersToEcu(allSignalsInECUs, ecuOfPort);

                // Signal instances and raw frames are checked independently, so one port can add
                // both kinds to the same list.
                if (Helper.PortIsRelevantForTRCGeneration(specificPort, true, false, genParameters.DataTypeConversionInCom, false))
                    InsertAllSignalInstancesOfPortIntoList(specificPort, frameParameterProviders, genParameters.IsXcpMasterECUConfigured);

                // The raw-data flag is a nullable value read through Value, which throws when it
                // holds no value.
                if (bdasAcc.BusCfgAbstractPortIfc.Data.GenerateTRCPDURawDataVariables.GetValue(specificPort).Value)
                    InsertAllRxRawFramesOfPortIntoList(specificPort, frameParameterProviders, genParameters.IsXcpMasterECUConfigured, genParameters);
            }

            foreach (List<IFrameParameterProvider> frameParameterProviderList in allSignalsInECUs.Values)
            {
                // Each list is sorted so signal instances come before raw frames, and each kind
                // follows its own CompareTo order.
                frameParameterProviderList.Sort(Compare);
            }

            return allSignalsInECUs;
        }

        private static void InsertAllRxRawFramesOfPortIntoList(IObjectBase hilPort,
                                                               ICollection<IFrameParameterProvider> frameParameterProviders,
                                                               bool isXCPMasterConfigured,
                                                               GeneratorParameters generatorParameters
                                                               )
        {
            // XCP frames are left out whenever an XCP master ECU is configured; every other frame
            // of the port becomes a FrameHandler.
            foreach (var frame in generatorParameters.BdasAccessors.BusCfgAbstractPortIfc.Relations.IsParentOfBusCfgFrame.Children(hilPort))
            {
                if (EFrameContentType.XCPFrame == Helper.GetHILFrameType(frame)
                    && isXCPMasterConfigured)
                    continue;

                FrameHandler frameAssociation = new FrameHandler(frame, generatorParameters);
                // Contains relies on the handlers' equality, so an equal handler already collected
                // from another port of the same ECU is not added again.
                if (!frameParameterProviders.Contains(frameAssociation))
                    frameParameterProviders.Add(frameAssociation);
            }
        }

        private void InsertAllSignalInstancesOfPortIntoList(IObjectBase hilPort,
                                                            ICollection<IFrameParameterProvider> frameParameterProviders,
                                                            bool isXCPMasterConfigured)
        {
            // Same filtering as for raw frames: XCP signals are dropped when an XCP master is
            // configured, and equal handlers are added only once per ECU list.
            foreach (var signalInstance in bdasAcc.BusCfgAbstractPortIfc.Relations.IsParentOfBusCfgSignalInstance.Children(hilPort))
            {
                if (Helper.SignalInstanceIsXCPSignal(signalInstance) && isXCPMasterConfigured)
                    continue;

                SignalInstanceHandler signalAssociation = new SignalInstanceHandler(signalInstance, hilPort, genParameters);
                if (!frameParameterProviders.Contains(signalAssociation))
                    frameParameterProviders.Add(signalAssociation);
            }
        }

        private static List<IFrameParameterProvider> GetFrameParameterProvidersToEcu(IDictionary<IObjectBase, List<IFrameParameterProvider>> ecuSignals, IObjectBase ecu)
        {
            List<IFrameParameterProvider> frameParameterProviders;
            // Returns the list stored in the dictionary, adding an empty one when the ECU is new,
            // so items added by the caller land directly in the dictionary.
            if (!ecuSignals.TryGetValue(ecu, out frameParameterProviders))
            {
                frameParameterProviders = new List<IFrameParameterProvider>();
                ecuSignals.Add(ecu, frameParameterProviders);
            }
            return frameParameterProviders;
        }

        /// <summary>
        /// Orders signal instances among themselves and frames among themselves by their own
        /// CompareTo; for a mixed pair such as a frame and a signal, the signal sorts first.
        /// </summary>
        private static int Compare(IFrameParameterProvider p1, IFrameParameterProvider p2)
        {
            SignalInstanceHandler sa1 = p1 as SignalInstanceHandler;
            SignalInstanceHandler sa2 = p2 as SignalInstanceHandler;

            if (sa1 != null && sa2 != null)
            {
                return sa1.CompareTo(sa2);
            }

            FrameHandler fa1 = p1 as FrameHandler;
            FrameHandler fa2 = p2 as FrameHandler;

            if (fa1 != null && fa2 != null)
            {
                return fa1.CompareTo(fa2);
            }

            if (sa1 != null && fa2 != null)
            {
                //we want to show signal instances before configured rx raw frames
                return -1;
            }
            if (sa2 != null && fa1 != null)
            {
                //we want to show signal instances before configured rx raw frames
                return 1;
            }

            // Any other combination, for example a provider of a third type, counts as equal.
            return 0;
        }
        #endregion

        #region utilities
        private string GetFilePath(bool pduBased)
        {
            string postfix = CommonDMChecker.GetConfigIdAsVariablePostfix(busCfgData);
            // For example, an empty postfix gives "torneTecNodePDU.trc" or "torneTecNode.trc",
            // placed under AbsolutePath combined with RelativePath.
            string trcFileName = pduBased ? "torneTecNodePDU" + postfix + ".trc"
                                          : "torneTecNode" + postfix + ".trc";
            // Path.Combine drops the left part whenever the right part is rooted, so a rooted
            // relative path replaces AbsolutePath.
            string fullFilePath = Path.Combine(Settings.AbsolutePath, Settings.RelativePath);
            fullFilePath = Path.Combine(fullFilePath, trcFileName);
            return fullFilePath;
        }
        #endregion

        #region TrcFileGeneratorSettings
        /// <summary>
        /// Replaces the settings object with a new instance, so any changes made to Settings before
        /// this call are lost.
        /// </summary>
        private void SetGeneratorSettingsToDefault()
        {
            AssemblyName assemblyName = new AssemblyName(Assembly.GetExecutingAssembly().FullName);
            m_GeneratorSettings = new TrcFileGeneratorSettings(m_SendMessage,
                                                               "TRCFileGenerator",
                                                               assemblyName.Version.ToString(),
                                                               @".\flexraycom",
                                                               "",
                                                               false,
                                                               false,
                                                               false,
                                                               true,
                                                               new Dictionary<int, string>());
        }

        /// <summary>
        /// Stops at the first configuration type that yields an entry; the count is of ECU keys,
        /// which includes ECUs whose lists stayed empty.
        /// </summary>
        private bool AreFramesConnectedWithTask()
        {
            return (new[] {EConfigType.Monitoring, EConfigType.Receiving, EConfigType.Sending}).Any(
                type => GetAllSignalsAndRawFrames(type).Count > 0);
        }

        private string GetIncludeParameterValue(bool sending)
        {
            // Looks at output ports for the sending value and input ports for the receiving value,
            // and only at simulated ones.
            var hilPorts = sending
                                    ? bdasAcc.BusCfgOutPortIfc.TopNodes
                                    : bdasAcc.BusCfgInPortIfc.TopNodes;

            var containsFlags = new Dictionary<bool, int>();
            foreach (IObjectBase portObject in hilPorts)
            {
                bool isSimulated = bdasAcc.BusCfgAbstractPortIfc.Data.IsSimulated.GetValue(portObject).Value;
                if (!isSimulated)
                    continue;

                // Both checks are recorded for each port, so a port with signals but without raw
                // frames already sets both keys.
                bool containsSignals = Helper.PortIsRelevantForTRCGeneration(portObject,
                                                                                      true,
                                                                                      false,
                                                                                      genParameters.DataTypeConversionInCom,
                                                                                      true);
                bool containsRawFrames = Helper.PortIsRelevantForTRCGeneration(portObject,
                                                                                        false,
                                                                                        true,
                                                                                        genParameters.DataTypeConversionInCom,
                                                                                        true);
                containsFlags[containsSignals] = 1;
                containsFlags[containsRawFrames] = 1;
            }

            // Gives "True" when every check of every simulated port was true, "User Defined" for a
            // mix, and "False" when all checks were false or no simulated port exists.
            if (containsFlags.ContainsKey(true))
            {
                if (containsFlags.ContainsKey(false))
                    return "User Defined";
                else
                    return "True";
            }
            return "False";
        }

        private TrcFileGeneratorSettings Settings
        {
            get
            {
                // Gives null if the base settings object is not a TrcFileGeneratorSettings.
                return m_GeneratorSettings as TrcFileGeneratorSettings;
            }
        }

        /// <summary>
        /// Only the settings are reset; the two TRC data structures and their current roots are
        /// left as they are.
        /// </summary>
        public override void ClearDataStructure()
        {
            base.ClearDataStructure();

            SetGeneratorSettingsToDefault();
        }

        /// <summary>
        /// Returns the live collection rather than a copy, so roots set by later GenerateCode runs
        /// are visible to any caller holding it.
        /// </summary>
        public ICollection<ITrcDataStructure> GetDataStructures()
        {
            return trcDataStructures;
        }
        #endregion
    }
}
