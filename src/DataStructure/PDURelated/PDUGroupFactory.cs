/*
 * Collects the HIL frames that suit one ECU or channel, one bus channel and one configuration
 * type, and turns them into PDU groups. CreatePDUGroups calls GetConfiguredHilFrames, adds each
 * returned frame to a MergedHilFrames collection, then passes each keyed list of frames to
 * PDUGroup.GetPDUGroup and joins the results into one list. GetConfiguredHilFrames filters frames
 * by buffer mode and direction, filters their ports by monitoring, channel and task checks, and
 * uses IsHilPortConnectedWith for the ECU or channel match. The factory keeps only the generator
 * parameters and their BDAS accessors, which the constructor reads once.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using TorneTec.Hbc.Data;
    using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
    using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure;

    internal class PDUGroupFactory
    {
        /// <summary>
        /// The <see cref="BDASAccessors"/>
        /// </summary>
        private readonly BDASAccessors bdasAcc;

        /// <summary>
        /// The genParameters
        /// </summary>
        private readonly GeneratorParameters genParameters;

        /// <summary>
        /// Creates and initialized a new instance of the <see cref="PDUGroupFactory"/> class.
        /// </summary>
        public PDUGroupFactory(GeneratorParameters generatorParameters)
        {
            this.genParameters = generatorParameters;
            // The accessors are read from the parameters here, so a null generatorParameters
            // throws a NullReferenceException at construction rather than later.
            this.bdasAcc = this.genParameters.BdasAccessors;
        }


        /// <summary>
        /// Liefert die PDUGruppen zu den verschiedenen HIL-Frames, die auf dem Bus gesendet oder empfangen werden.
        /// </summary>
        /// <returns>Die PDUGruppen zu den verschiedenen HIL-Frames.</returns>
        internal IList<PDUGroup> CreatePDUGroups(IObjectBase ecu, EChName chName, EConfigType eConfigType, ITrcElement parent)
        {
            List<PDUGroup> pduGroups = new List<PDUGroup>();
            MergedHilFrames hilFrames = new MergedHilFrames();
            // These frames are already filtered by channel, direction and port checks, and none of
            // them has an empty port list.
            IEnumerable<HilFrameWithPorts> configuredHilFrames = this.GetConfiguredHilFrames(chName, eConfigType, ecu);
            foreach (HilFrameWithPorts hilFrame in configuredHilFrames)
            {
                hilFrames.Add(hilFrame);
            }

            // Each entry pairs a string key with the frames MergedHilFrames grouped under it. Each
            // group yields its own PDU groups, which are appended in the order the collection
            // enumerates them.
            foreach (KeyValuePair<string, IList<HilFrameWithPorts>> item in hilFrames.Values)
            {
                IList<PDUGroup> pduList = PDUGroup.GetPDUGroup(this.genParameters, chName, item.Value.ToArray(), eConfigType, parent);
                foreach (PDUGroup pdu in pduList)
                {
                    pduGroups.Add(pdu);
                }
            }
            return pduGroups;
        }

        /// <summary>
        /// Gets the configured hil frames.
        /// </summary>
        /// <param name="chName">The channel name.</param>
        /// <param name="eConfigType">The configuration type.</param>
        /// <param name="ecu">The ECU.</param>
        /// <returns>The configured hil frames.</returns>
        private IEnumerable<HilFrameWithPorts> GetConfiguredHilFrames(EChName chName, EConfigType eConfigType, IObjectBase ecu)
        {
            IList<HilFrameWithPorts> configuredHilFrames = new List<HilFrameWithPorts>();
            // Channel AB also maps to "A". So when sending on AB, only ports whose FlexRay channel
            // name is "A" pass the channel check below.
            string channelName = chName == EChName.B ? "B" : "A";
            foreach (IObjectBase hilFrame in this.bdasAcc.BusCfgFrameIfc.TopNodes)
            {
                bool isCommonBufferFrame = CommonDMChecker.GetCommonBufferModeFrom(hilFrame);
                // For Sending, channel AB takes only common-buffer frames, and channels A and B
                // take only the other frames. For Monitoring and Receiving, AB yields no frames at
                // all. Example: a common-buffer frame with chName A and Sending is skipped.
                if (eConfigType == EConfigType.Sending)
                {
                    if (chName == EChName.AB && !isCommonBufferFrame)
                    {
                        continue;
                    }

                    if (chName != EChName.AB && isCommonBufferFrame)
                    {
                        continue;
                    }
                }
                else if (chName == EChName.AB)
                {
                    continue;
                }

                IList<IObjectBase> hilPorts = new List<IObjectBase>();
                // Sending looks at the frame's out ports, while Monitoring and Receiving look at
                // its in ports.
                var childRelation = eConfigType == EConfigType.Sending
                    ? this.bdasAcc.BusCfgFrameIfc.Relations.IsChildOfBusCfgOutPort : this.bdasAcc.BusCfgFrameIfc.Relations.IsChildOfBusCfgInPort;
                foreach (IObjectBase hilPort in childRelation.Children(hilFrame))
                {
                    // Monitoring keeps only monitored ports and Receiving only unmonitored ones;
                    // a missing IsMonitored value counts as not monitored.
                    if (eConfigType == EConfigType.Monitoring || eConfigType == EConfigType.Receiving)
                    {
                        bool? isMonitored = this.bdasAcc.BusCfgAbstractPortIfc.Data.IsMonitored.GetValue(hilPort);
                        bool isHilPortMonitored = isMonitored.HasValue ? isMonitored.Value : false;
                        if (isHilPortMonitored != (eConfigType == EConfigType.Monitoring))
                        {
                            continue;
                        }
                    }

                    // All four checks must hold. The port must be linked to the given ECU or
                    // channel, lie on the requested channel, be relevant for trc generation under
                    // the data type conversion setting, and be connected with a task.
                    if (this.IsHilPortConnectedWith(hilPort, ecu)
                        && CommonDMChecker.GetFlexRayChannelNameOf(hilPort).Equals(channelName)
                        && Helper.PortIsRelevantForTRCGeneration(hilPort, true, true, this.genParameters.DataTypeConversionInCom, true)
                        && CommonDMChecker.IsConnectedWithTask(hilPort))
                    {
                        hilPorts.Add(hilPort);
                    }
                }

                // A frame with no port left is dropped. Contains relies on HilFrameWithPorts
                // equality, so only one entry is kept per equal frame.
                if (hilPorts.Count > 0)
                {
                    HilFrameWithPorts hilFrameWithPorts = new HilFrameWithPorts(hilFrame, hilPorts, this.bdasAcc);
                    if (!configuredHilFrames.Contains(hilFrameWithPorts))
                    {
                        configuredHilFrames.Add(hilFrameWithPorts);
                    }
                }
            }

            return configuredHilFrames;
        }

        /// <summary>
        /// Determines if the hil port is connected with the other element.
        /// </summary>
        /// <param name="hilPort">The hil port.</param>
        /// <param name="elementToCheck">The element.</param>
        /// <returns>Wether the hil port is connected with the other element.</returns>
        internal bool IsHilPortConnectedWith(IObjectBase hilPort, IObjectBase elementToCheck)
        {
            var hilPortIfc = this.bdasAcc.BusCfgAbstractPortIfc;
            var kMatrixECUInterface = this.bdasAcc.KMatrixECUIfc;
            var kMatrixChannelInterface = this.bdasAcc.KMatrixChannelIfc;
            // An ECU counts as connected when the port's ECURef relation lists it. If it is not
            // listed, the channel check below can still apply when the channel interface also
            // handles the element.
            if (kMatrixECUInterface.CanHandleEntity(elementToCheck)
                && hilPortIfc.Relations.ECURef.Children(hilPort).Contains(elementToCheck))
            {
                return true;
            }

            if (kMatrixChannelInterface.CanHandleEntity(elementToCheck))
            {
                // Only the first KMatrix port linked to the HIL port is checked. First throws
                // InvalidOperationException when the port has no such link.
                IObjectBase kMatrixPort = this.bdasAcc.BusCfgAbstractPortIfc.Relations.IsParentOfKMatrixAbstractPort.Children(hilPort).First();
                return this.bdasAcc.KMatrixAbstractPortIfc.Relations.IsChildOfKMatrixChannel.Children(kMatrixPort).Contains(elementToCheck);
            }

            // An element that neither interface handles is never treated as connected.
            return false;
        }
    }
}
