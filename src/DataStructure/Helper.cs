/*
 * Static helpers for the TRC file generator that query a FlexRay bus configuration model. They
 * escape strings, pick task-connected HIL ports, decide whether a port or signal instance needs
 * TRC variables, and collect the ECUs and channels behind those ports. Most methods read through
 * the shared static BDASAcc, so it must be assigned first; GetHilPortsConnectedWithATask,
 * GetTimingString and IsPDUBasedFile use only the interfaces passed to them.
 * GetECUsWithTaskConnectedPorts and GetChannelsConnectedWithECU both feed
 * GetHilPortsConnectedWithATask into PortIsRelevantForTRCGeneration, with signal and PDU checks on
 * and pduBased fixed to true, then drop duplicates.
 */
using TorneTec.Hbc.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using FlexRayDataModel.Interfaces;

    using System.ComponentModel;
    using Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;

    static class Helper
    {
        /// <summary>
        /// Accessor set shared by every caller of Helper. It can be assigned from outside but read
        /// only inside this class, and it must be set before any method that reads through it runs.
        /// </summary>
        internal static BDASAccessors BDASAcc { private get; set; }

        /// <summary>
        /// Doubles each double quote and each slash so the text can sit inside a TRC string, for
        /// example a"b/c becomes a""b//c. The two replacements don't overlap, so their order
        /// doesn't matter. Null input returns null.
        /// </summary>
        internal static string TransformIntoTrcString(string s)
        {
            string result = null;
            if (s != null)
            {
                result = s.Replace("\"", "\"\"").Replace("/", "//");
            }
            return result;
        }

        /// <summary>
        /// Takes out-port top nodes for Sending and in-port top nodes for any other type, so
        /// Monitoring also reads in-ports. It keeps only ports connected with a task whose
        /// direction matches, and returns them sorted by their ECU's short name.
        /// </summary>
        internal static IEnumerable<IObjectBase> GetHilPortsConnectedWithATask(IBusCfgData torneTecNodeData,
            EConfigType portType)
        {
            IBusCfgOutPort outPortIfc = torneTecNodeData.Entities.OutPort;
            IBusCfgInPort inPortIfc = torneTecNodeData.Entities.InPort;
            IEnumerable<IObjectBase> topNodes = (portType == EConfigType.Sending)
                ? outPortIfc.TopNodes
                : inPortIfc.TopNodes;
            List<IObjectBase> orderedHilPorts = new List<IObjectBase>();

            foreach (IObjectBase topNode in topNodes)
            {
                if (CommonDMChecker.IsConnectedWithTask(topNode))
                {
                    // Check, if communication direction is correct
                    if (((portType == EConfigType.Monitoring)
                         == torneTecNodeData.Entities.AbstractPort.Data.IsMonitored.GetValue(topNode).Value))
                    {
                        orderedHilPorts.Add(topNode);
                    }
                }
            }
            // Sort List in alphabetical order - ascendig 
            IDataAccessor<string> shortNameAcc = torneTecNodeData.Entities.Element.Data.ShortName;
            IBusCfgAbstractPortRelations abstractPortRelIfc = torneTecNodeData.Entities.AbstractPort.Relations;
            // Compares the short names of each port's first ECURef child with string.CompareTo,
            // which is culture-sensitive. Every kept port needs an ECU, because First() throws on
            // an empty sequence. List.Sort is not stable, so ports of the same ECU may come back
            // in any order.
            orderedHilPorts.Sort(
                (element1, element2) =>
                {
                    IObjectBase ecu1 = abstractPortRelIfc.ECURef.Children(element1).First();
                    IObjectBase ecu2 = abstractPortRelIfc.ECURef.Children(element2).First();
                    return
                        (shortNameAcc.GetValue(ecu1).CompareTo(shortNameAcc.GetValue(ecu2)));
                });

            return orderedHilPorts;
        }

        /// <summary>
        /// Follows the HIL frame to its first ECU frame and reads that frame's content type. The
        /// frame must have at least one ECU frame reference, and the content type must have a
        /// value.
        /// </summary>
        internal static EFrameContentType GetHILFrameType(IObjectBase hilFrame)
        {
            IObjectBase ecuFrame = BDASAcc.BusCfgFrameIfc.Relations.ECUFrameRef.Children(hilFrame).First();
            return BDASAcc.KMatrixFrameIfc.Data.FrameContentType.GetValue(ecuFrame).Value;
        }


        /// <summary>
        /// Builds slot, base cycle and repetition joined by underscores, in that order. For
        /// example, slot 5, base cycle 0 and repetition 4 give "5_0_4".
        /// </summary>
        internal static string GetTimingString(IObjectBase ecuFrame, IKMatrixFrame kMatrixFrameIfc)
        {
            int baseCycle = kMatrixFrameIfc.Data.BaseCycle.GetValue(ecuFrame).Value;
            int slotId = kMatrixFrameIfc.Data.SlotId.GetValue(ecuFrame).Value;
            int cycleRepetition = kMatrixFrameIfc.Data.CycleRepetition.GetValue(ecuFrame).Value;
            return string.Format("{0}_{1}_{2}", slotId, baseCycle, cycleRepetition);
        }

        /// <summary>
        /// Reads the PDU-based flag from the first root top node only. It throws if the model has
        /// no root node or the flag has no value.
        /// </summary>
        internal static bool IsPDUBasedFile(IKMatrixData ecuNetworkData)
        {
            IKMatrixRoot rootIfc = ecuNetworkData.Entities.Root;

            IObjectBase root = rootIfc.TopNodes.First();
            return rootIfc.Data.ECUNetworkFileIsPDUBased.GetValue(root).Value;
        }

        /// <summary>
        /// Converts with en-US culture whatever the current culture is, so
        /// ConvertTo&lt;double&gt;("1.5") gives 1.5. For a Nullable&lt;&gt; target, a null value
        /// returns null, and any other value is converted to the underlying type.
        /// </summary>
        internal static T ConvertTo<T>(object value)
        {
            var cultureInfo = CultureInfo.GetCultureInfo("en-US");
            var t = typeof(T);

            // Get the type that was made nullable.
            if (t.IsGenericType && t.GetGenericTypeDefinition().Equals(typeof(Nullable<>)))
            {
                if (value == null)
                {
                    return default(T);
                }

                // Convert.ChangeType cannot target Nullable<> itself, so the converter is used
                // only to get the underlying type, such as int for int?.
                var nullableConverter = new NullableConverter(t);
                t = nullableConverter.UnderlyingType;
            }

            return (T)Convert.ChangeType(value, t, cultureInfo);
        }

        /// <summary>
        /// True when the signal instance belongs to the signal instance interface and at least one
        /// parent port is relevant. Parent ports are out-ports for Sending and in-ports otherwise.
        /// Only signal entries are checked, with PDU entries off.
        /// </summary>
        internal static bool IsHilSignalInstanceConfiguredForTRC(IObjectBase hilSigInstance,
            EConfigType configType, bool dataTypeConversionInCom, bool pduBased)
        {
            IRelationAccessor relIfc;
            if (configType == EConfigType.Sending)
            {
                relIfc = BDASAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort;
            }
            else
            {
                relIfc = BDASAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgInPort;
            }

            if (BDASAcc.BusCfgSignalInstanceIfc.CanHandleEntity(hilSigInstance))
            {
                foreach (IObjectBase hilPort in relIfc.Children(hilSigInstance))
                {
                    if (PortIsRelevantForTRCGeneration(hilPort, true, false, dataTypeConversionInCom, pduBased))
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// True as soon as any parent frame is a frame-handler transmit frame or an unmanaged
        /// frame. A signal instance with no parent frames gives false.
        /// </summary>
        internal static bool SignalInstanceIsXCPSignal(IObjectBase hilSignalInstance)
        {
            IEnumerable<IObjectBase> hilFrames =
                BDASAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgFrame.Children(hilSignalInstance);
            foreach (IObjectBase hilFrame in hilFrames)
            {
                if (GetHILFrameType(hilFrame) == EFrameContentType.IFrameHandlerTransmitFrame
                    || GetHILFrameType(hilFrame) == EFrameContentType.UnmanagedFrame)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Decides whether a port produces TRC variables. A port the in-port interface accepts uses
        /// the in-port flags, and any other port is treated as an out-port. PDU flags are checked
        /// first when asked. Signal flags count only if the port has signal instances. A null flag
        /// counts as false.
        /// </summary>
        internal static bool PortIsRelevantForTRCGeneration(IObjectBase hilPort, bool checkSignalEntries,
            bool checkPDUEntries, bool dataTypeConversionInCom, bool pduBased)
        {
            IBusCfgOutPort outPortIfc = BDASAcc.BusCfgOutPortIfc;
            IBusCfgInPort inPortIfc = BDASAcc.BusCfgInPortIfc;
            IEnumerable<IDataAccessor<bool?>> pduAccessors;
            IEnumerable<IDataAccessor<bool?>> signalAccessors;
            if (inPortIfc.CanHandleEntity(hilPort))
            {
                pduAccessors = new IDataAccessor<bool?>[]
                {
                    inPortIfc.Data.GenerateTRCPDUCRCVariables, inPortIfc.Data.GenerateTRCPDURawDataVariables,
                    inPortIfc.Data.GenerateTRCPDUReceiveStatusVariables,
                    inPortIfc.Data.GenerateTRCPDUUpdateBitVariables
                };
                signalAccessors = new IDataAccessor<bool?>[]
                {
                    inPortIfc.Data.GenerateTRCSignalStatusVariables, inPortIfc.Data.GenerateTRCSignalValueVariables
                };
            }
            else
            {
                pduAccessors = new IDataAccessor<bool?>[]
                {
                    outPortIfc.Data.GenerateTRCPDUCRCVariables, outPortIfc.Data.GenerateTRCPDURawDataVariables,
                    outPortIfc.Data.GenerateTRCPDUTXControlVariables, outPortIfc.Data.GenerateTRCPDUUpdateBitVariables
                };
                signalAccessors = new IDataAccessor<bool?>[]
                {
                    outPortIfc.Data.GenerateTRCSignalAliveCounterVariables,
                    outPortIfc.Data.GenerateTRCSignalValidityVariables,
                    outPortIfc.Data.GenerateTRCSignalValueVariables
                };
            }

            if (checkPDUEntries == true)
            {
                foreach (var generateTRCPDUVariables in pduAccessors)
                {
                    bool? generateTRCVar = generateTRCPDUVariables.GetValue(hilPort);
                    if (generateTRCVar.HasValue && generateTRCVar.Value)
                        return true;
                }
            }

            if (checkSignalEntries == true)
            {
                if (HasHilPortSignalInstances(hilPort))
                {
                    // For a PDU-based out-port with data type conversion in COM, having signal
                    // instances is enough, whatever the signal flags say.
                    if (dataTypeConversionInCom && pduBased && (outPortIfc.CanHandleEntity(hilPort)))
                    {
                        return true;
                    }

                    foreach (var generateTRCSignalVariable in signalAccessors)
                    {
                        bool? generateTRCVar = generateTRCSignalVariable.GetValue(hilPort);
                        if (generateTRCVar.HasValue && generateTRCVar.Value)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Collects the first ECU of each relevant task-connected port, keeping each ECU once in
        /// order of first appearance. Because the ports arrive sorted by ECU short name, the ECUs
        /// come out in that order too. Contains compares with Equals.
        /// </summary>
        internal static IList<IObjectBase> GetECUsWithTaskConnectedPorts(IBusCfgData busCfgData,
            EConfigType eConfigType, bool dataTypeConversionInCom)
        {
            IList<IObjectBase> orderedECUs = new List<IObjectBase>();

            IEnumerable<IObjectBase> hilPorts = GetHilPortsConnectedWithATask(busCfgData, eConfigType);
            foreach (IObjectBase hilPort in hilPorts)
            {
                if (PortIsRelevantForTRCGeneration(hilPort, true, true, dataTypeConversionInCom, true))
                {
                    IObjectBase eCU = BDASAcc.BusCfgAbstractPortIfc.Relations.ECURef.Children(hilPort).First();
                    if (!orderedECUs.Contains(eCU))
                    {
                        orderedECUs.Add(eCU);
                    }
                }
            }

            return orderedECUs;
        }

        /// <summary>
        /// Returns the channels connected with the ECU
        /// </summary>
        /// <param name="ecu">Source ECU</param>
        /// <param name="busCfgData">BusCfgData</param>
        /// <param name="eConfigType">EConfigType</param>
        /// <returns>Connected Channels</returns>
        internal static IEnumerable<IObjectBase> GetChannelsConnectedWithECU(IObjectBase ecu,
            IBusCfgData busCfgData, EConfigType eConfigType, bool dataTypeConversionInCom)
        {
            List<IObjectBase> orderedChannels = new List<IObjectBase>();
            IBusCfgAbstractPort abstractPortIfc = BDASAcc.BusCfgAbstractPortIfc;
            foreach (IObjectBase hilPort in GetHilPortsConnectedWithATask(busCfgData, eConfigType))
            {
                if (PortIsRelevantForTRCGeneration(hilPort, true, true, dataTypeConversionInCom, true))
                {
                    // Only ports whose first ECURef child equals the given ECU contribute
                    // channels.
                    if ((abstractPortIfc.Relations.ECURef.Children(hilPort).First()).Equals(ecu))
                    {
                        // Walks from the port to its first K-matrix abstract port, then to that
                        // port's first communication controller, then to every channel of the
                        // controller. Each link must exist, because First() throws on an empty
                        // sequence.
                        IObjectBase kMatrixAbstractPort =
                            BDASAcc.BusCfgAbstractPortIfc.Relations.IsParentOfKMatrixAbstractPort.Children(hilPort)
                                .First();
                        IObjectBase kMatrixCommunicationController =
                            BDASAcc.KMatrixAbstractPortIfc.Relations.IsChildOfKMatrixCommunicationController.Children(
                                kMatrixAbstractPort).First();
                        foreach (IObjectBase kMatrixChannel in
                            BDASAcc.KMatrixCommunicationControllerIfc.Relations.IsChildOfKMatrixChannel.Children(
                                kMatrixCommunicationController))
                        {
                            if (!orderedChannels.Contains(kMatrixChannel))
                            {
                                orderedChannels.Add(kMatrixChannel);
                            }
                        }
                    }
                }
            }

            IDataAccessor<char?> channelNameAcc = BDASAcc.KMatrixChannelIfc.Data.FlexRayChannelName;
            // Sorts channels by their single-character FlexRay channel name, so 'A' comes before
            // 'B'. Every collected channel must have a name value.
            orderedChannels.Sort(
                (element1, element2) =>
                {
                    {
                        return (channelNameAcc.GetValue(element1).Value.CompareTo(channelNameAcc.GetValue(element2).Value));
                    }
                });

            return orderedChannels;
        }

        /// <summary>
        /// A port has signal instances only if the abstract port interface accepts it and it has at
        /// least one signal instance child. Count() walks the whole child sequence.
        /// </summary>
        private static bool HasHilPortSignalInstances(IObjectBase hilPort)
        {
            return BDASAcc.BusCfgAbstractPortIfc.CanHandleEntity(hilPort)
                   && BDASAcc.BusCfgAbstractPortIfc.Relations.IsParentOfBusCfgSignalInstance.Children(hilPort).Count() >
                      0;
        }

        /// <summary>
        /// Builds the structure name followed by the field's array index in decimal with invariant
        /// culture, for example "S[3]" when the field sits at index 3 of structure S.
        /// </summary>
        internal static string GetStructureArrayString(string name, CStructure structure)
        {
            var structureName = structure.StructureName;
            var index = structure.GetArrayIndexOfField(name);
            return structureName + "[" + index.ToString("d", CultureInfo.InvariantCulture.NumberFormat) + "]";
        }
    }
}
