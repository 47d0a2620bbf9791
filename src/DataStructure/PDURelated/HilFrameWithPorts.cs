/*
 * Wraps a HiL frame together with its connected ports and the accessor bundle. Each property
 * resolves its value through the accessors on every access, so results follow the current data.
 * Equality and hashing depend only on the HiL frame. Two wrappers with different port lists
 * therefore count as the same entry in sets or dictionaries.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
    using TorneTec.Hbc.Data;

    internal class HilFrameWithPorts : IEquatable<HilFrameWithPorts>
    {
        private readonly IObjectBase hilFrame;

        private readonly IList<IObjectBase> connectedHilPorts;
        private readonly BDASAccessors bdasAcc;

        public HilFrameWithPorts(IObjectBase hilFrame, IList<IObjectBase> connectedHilPorts, BDASAccessors bdasAccessors)
        {
            this.hilFrame = hilFrame;
            this.connectedHilPorts = connectedHilPorts;
            bdasAcc = bdasAccessors;
        }

        internal string Id
        {
            get
            {
                return bdasAcc.BusCfgIdAccessor.GetValue(hilFrame);
            }
        }

        internal string ShortName
        {
            get
            {
                return bdasAcc.BusCfgShortNameAccessor.GetValue(hilFrame);
            }
        }

        internal IList<IObjectBase> ConnectedHilPorts
        {
            get
            {
                return connectedHilPorts;
            }
        }

        internal IObjectBase HilFrame
        {
            get
            {
                return hilFrame;
            }
        }

        internal IObjectBase ECUFrame
        {
            get
            {
                // Resolved anew on each access. First() throws InvalidOperationException when no
                // ECU frame is linked.
                return bdasAcc.BusCfgFrameIfc.Relations.ECUFrameRef.Children(HilFrame).First();
            }
        }

        internal string ShortNameOfConnectedController
        {
            get
            {
                // Walks from the frame to its first buffer and from there to the buffer's first
                // controller. Each First() throws when that link is absent.
                IObjectBase bufferConfig = bdasAcc.BusCfgFrameIfc.Relations.IsChildOfBusCfgCCBuffer.Children(HilFrame).First();
                IObjectBase controllerConfig = bdasAcc.BusCfgCcBufferIfc.Relations.IsChildOfBusCfgCommunicationController.Children(bufferConfig).First();
                return bdasAcc.BusCfgShortNameAccessor.GetValue(controllerConfig);
            }
        }

        /// <summary>
        /// Checks only the frame's own stored value and ignores the override flag that
        /// DefaultTransmissionMode consults.
        /// </summary>
        internal bool HasTransmissionMode
        {
            get
            {
                return bdasAcc.BusCfgFrameIfc.Data.DefaultTransmissionMode.GetValue(HilFrame).HasValue;
            }
        }

        internal uint? DefaultTransmissionMode
        {
            get
            {
                uint? defaultTransmissionMode = null;

                // A null override flag compares unequal to true, so it is treated like false.
                if (bdasAcc.BusCfgFrameIfc.Data.OverrideDefaultTransmissionMode.GetValue(HilFrame) == true)
                {
                    defaultTransmissionMode = bdasAcc.BusCfgFrameIfc.Data.DefaultTransmissionMode.GetValue(HilFrame);
                }

                // Falls back to the global default of the first ProjectSettings node. This happens
                // when the override is off, and also when the override is on but the frame holds
                // no value.
                return defaultTransmissionMode ?? bdasAcc.BusCfgData.Entities.ProjectSettings.Data.DefaultGlobalTransmissionMode.GetValue(bdasAcc.BusCfgData.Entities.ProjectSettings.TopNodes.First());
            }
        }

        internal string LPDUTiming
        {
            get
            {
                var repetition = bdasAcc.KMatrixFrameIfc.Data.CycleRepetition.GetValue(ECUFrame);
                var basicCycle = bdasAcc.KMatrixData.Entities.Cluster.Data.GdCycle.GetValue(bdasAcc.KMatrixData.Entities.Cluster.TopNodes.First());
                // Example: a repetition of 4 and a cycle of 5000 give 20000 / 1000000.0 = 0.02,
                // which is formatted with invariant culture as "0.02".
                var cycleTime = (repetition * basicCycle) / 1000000.0;
                return Convert.ToString(cycleTime, CultureInfo.InvariantCulture);
            }
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Requires the exact type, so an instance of a derived class is never equal.
            if (obj.GetType() != typeof(HilFrameWithPorts))
            {
                return false;
            }

            return Equals((HilFrameWithPorts)obj);
        }

        public bool Equals(HilFrameWithPorts other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Only the HiL frame decides equality. Ports and accessors are ignored.
            return hilFrame.Equals(other.hilFrame);
        }

        public override int GetHashCode()
        {
            // A missing frame hashes to 0 instead of throwing.
            if (hilFrame == null)
            {
                return 0;
            }
            
            return hilFrame.GetHashCode();
        }
    }
}
