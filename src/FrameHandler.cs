/*
 * Wraps a HIL frame together with the FlexRay sender and timing data that the trc output needs.
 * All of this is read once in the constructor from the first ECU frame that the HIL frame
 * references. The sending ECU comes from the first KMatrix out port of that ECU frame. The
 * triggering type, NM flag, slot id, base cycle and cycle repetition come from its KMatrix frame
 * data. CompareTo orders handlers by slot id, then base cycle, then cycle repetition, so a sorted
 * list groups frames by slot first.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    using torneTec.Bus.Common.BusDataAccessSupporterBase.Interfaces.Common;
    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using TorneTec.Hbc.Data;
    using System.Linq;
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure;

    /// <summary>
    /// provides all Informations about the Frame that are neccesary for the .trc file
    /// </summary>
    internal class FrameHandler : System.IComparable<FrameHandler>, IFrameParameterProvider
    {
        private readonly IObjectBase hilFrame;
        /// <summary>
        /// Stays null when the ECU frame has no KMatrix out port.
        /// </summary>
        private readonly IObjectBase sendingEcu;
        private readonly EFrameTriggeringType frameTriggeringType;
        private readonly bool isNM;
        private readonly int slotId;
        private readonly int baseCycle;
        private readonly int cycleRepetition;

        private readonly GeneratorParameters _generatorParameters;
        private readonly BDASAccessors bdasAcc;

        public FrameHandler(IObjectBase hilFrame, GeneratorParameters generatorParameters)
        {
            this.hilFrame = hilFrame;
            this._generatorParameters = generatorParameters;
            this.bdasAcc = this._generatorParameters.BdasAccessors;

            // Only the first ECU frame referenced by the HIL frame is used. First throws
            // InvalidOperationException if there is none.
            var ecuFrame = this.bdasAcc.BusCfgFrameIfc.Relations.ECUFrameRef.Children(hilFrame).First();
            IKMatrixFrameData kMatrixFrameData = bdasAcc.KMatrixFrameIfc.Data;

            var kMatrixOutPorts = this.bdasAcc.KMatrixFrameIfc.Relations.IsChildOfKMatrixOutPort.Children(ecuFrame);
            if (kMatrixOutPorts != null && kMatrixOutPorts.Count() > 0)
            {
                // The sender is the first ECU of the first out port, so any further out ports or
                // ECUs are ignored.
                this.sendingEcu = this.bdasAcc.KMatrixOutPortIfc.Relations.IsChildOfKMatrixECU.Children(kMatrixOutPorts.First()).First();
            }

            // These reads use Value directly, so the ECU frame is expected to carry every one of
            // these five values.
            this.frameTriggeringType = kMatrixFrameData.FrameTriggeringType.GetValue(ecuFrame).Value;
            // Any content type other than NmFrame gives false.
            this.isNM = kMatrixFrameData.FrameContentType.GetValue(ecuFrame).Value == EFrameContentType.NmFrame;
            this.slotId = kMatrixFrameData.SlotId.GetValue(ecuFrame).Value;
            this.baseCycle = kMatrixFrameData.BaseCycle.GetValue(ecuFrame).Value;
            this.cycleRepetition = kMatrixFrameData.CycleRepetition.GetValue(ecuFrame).Value;
        }

        /// <summary>
        /// Get HilFrame
        /// </summary>
        public IObjectBase HilFrame
        {
            get { return this.hilFrame; }

        }
        /// <summary>
        /// Get SendingECU
        /// </summary>
        public IObjectBase SendingEcu
        {
            get
            {
                return this.sendingEcu;
            }
        }

        /// <summary>
        /// Get FrameTriggeringType
        /// </summary>
        public EFrameTriggeringType FrameTriggeringType
        {
            get { return this.frameTriggeringType; }
        }
        /// <summary>
        /// Get IsNM
        /// </summary>
        public bool IsNM
        {
            get
            {
                return this.isNM;
            }
        }


        /// <summary>
        /// compares tr two FrameHandler.
        /// </summary>
        /// <param name="other">The other<see cref="FrameHandler"/> to compare with.</param>
        /// <returns>An integer if this FrameHandler is smaller (negative), equal (0), or bigger (positive).</returns>
	    public int CompareTo(FrameHandler other)
        {
            // Example: slot ids 5 and 3 give 2, so this handler sorts after the other one.
            int result = this.slotId - other.slotId;
            if (result != 0)
            {
                return result;
            }

            // Reached only for equal slot ids. Example: base cycles 0 and 1 give -1, so this
            // handler sorts first.
            result = this.baseCycle - other.baseCycle;
            if (result != 0)
            {
                return result;
            }

            // Cycle repetition decides only when slot id and base cycle both match. Equal values
            // in all three fields give 0.
            return this.cycleRepetition - other.cycleRepetition;
        }
    }
}
