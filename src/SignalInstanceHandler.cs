/*
 * Collects, for one HIL signal instance on a given port, the per-signal data the TRC generation
 * needs, all of it computed once in the constructor and then exposed through read-only properties.
 * The constructor follows relations from the bus-configuration signal instance to its K-matrix
 * signal instance, then on to that instance's frame and signal. From these it reads the connected
 * channel name, the sending ECU, the frame triggering type and whether the frame has NM content.
 * Whether the port is an in-port or not decides which status, validity and update-bit variables
 * are requested. Handlers sort by the K-matrix signal's short name.
 */
using System;
using System.Linq;
using TorneTec.Hbc.Data;
using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
using torneTec.FlexRayMM.TrcFileGenerator.Internal;
using torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    internal class SignalInstanceHandler : IComparable<SignalInstanceHandler>, IFrameParameterProvider
    {
        public SignalInstanceHandler(IObjectBase hilSignalInstance, IObjectBase hilPort, GeneratorParameters generatorParameters)
        {
            kMatrixEntities = generatorParameters.KMatrixEntities;
            busCfgEntities = generatorParameters.BusCfgEntities;
            HilSignalInstance = hilSignalInstance;
            genParameters = generatorParameters;
            IKMatrixSignalInstance kMatrixSignalInstanceIfc = kMatrixEntities.SignalInstance;
            IKMatrixFrame kMatrixFrameIfc = kMatrixEntities.Frame;
            // First() throws when the relation has no child, so a HIL signal instance without a
            // referenced ECU signal instance cannot be handled; the frame and signal lookups
            // further down follow the same rule.
            ecuSignalInstance = busCfgEntities.SignalInstance.Relations.ECUSignalInstanceRef.Children(hilSignalInstance).First();
            NameOfConnectedChannel = CommonDMChecker.GetFlexRayChannelNameOf(hilPort);
            // FirstOrDefault leaves SendingEcu null when no sending ECU is found for this channel,
            // so readers of the property must allow null.
            SendingEcu = CommonDMChecker.GetSendingEcuOfKmatrixSignalInstance(ecuSignalInstance, true, NameOfConnectedChannel).FirstOrDefault();
            IObjectBase ecuFrame = kMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixFrame.Children(ecuSignalInstance).First();
            FrameTriggeringType = (EFrameTriggeringType)kMatrixFrameIfc.Data.FrameTriggeringType.GetValue(ecuFrame);
            IsNM = kMatrixFrameIfc.Data.FrameContentType.GetValue(ecuFrame) == EFrameContentType.NM;
            // An unset setting counts as false, so value variables are only generated when the
            // port explicitly asks for them.
            bool generateSignalValueVariables = busCfgEntities.AbstractPort.Data.GenerateTRCSignalValueVariables.GetValue(hilPort) ?? false;
            // Any port that is not handled as an in-port falls into the out-port branch, so at
            // most one of CreateReadStatusPort and CreateValidityPort can be true.
            if (busCfgEntities.InPort.CanHandleEntity(hilPort))
            {
                CreateReadStatusPort = busCfgEntities.InPort.Data.GenerateTRCSignalStatusVariables.GetValue(hilPort) ?? false;
                CreateValidityPort = false;
                // The update-bit value also depends on the value-variable setting, so it is never
                // requested on its own.
                CreateRxUpdateBitValue = GetGenerateSignalUpdateBitValue(generateSignalValueVariables, ecuSignalInstance);
            }
            else
            {
                CreateReadStatusPort = false;
                CreateValidityPort = busCfgEntities.OutPort.Data.GenerateTRCSignalValidityVariables.GetValue(hilPort) ?? false;
                CreateRxUpdateBitValue = false;
            }
            CreateValueVariables = generateSignalValueVariables;
            IObjectBase kmSignal = kMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixSignal.Children(ecuSignalInstance).First();
            SignalShortName = kMatrixEntities.Element.Data.ShortName.GetValue(kmSignal);
            // Each call looks up the bus-configuration signal again and yields null where the
            // value is unset, so all four strings may be null independently.
            TxCodedDefaultValue = GetValuePropertyString(true, true);
            TxPhysicalDefaultValue = GetValuePropertyString(true, false);
            RxCodedInitialValue = GetValuePropertyString(false, true);
            RxPhysicalInitialValue = GetValuePropertyString(false, false);
        }

        #region Properties
        public IObjectBase HilSignalInstance { get; private set; }

        public IObjectBase SendingEcu { get; private set; }
        public EFrameTriggeringType FrameTriggeringType { get; private set; }
        public bool IsNM { get; private set; }
        public bool CreateValidityPort { get; private set; }
        public bool CreateReadStatusPort { get; private set; }
        public bool CreateValueVariables { get; private set; }
        internal string RxCodedInitialValue { get; private set; }
        internal string TxCodedDefaultValue { get; private set; }
        internal string RxPhysicalInitialValue { get; private set; }
        internal string TxPhysicalDefaultValue { get; private set; }
        internal bool CreateRxUpdateBitValue { get; private set; }
        /// <summary>
        /// Contains BusPortChannel.Name.
        /// </summary>
        internal string NameOfConnectedChannel { get; private set; }

        private string SignalShortName { get; set; }

        #endregion

        #region IComparable
        /// <summary>
        /// Compares short names with the culture-sensitive string.CompareTo; a null other or a null
        /// short name on this handler throws.
        /// </summary>
        public int CompareTo(SignalInstanceHandler other)
        {
            return SignalShortName.CompareTo(other.SignalShortName);
        }
        #endregion

        #region ResourceField

        private readonly IObjectBase ecuSignalInstance;
        private readonly GeneratorParameters genParameters;
        private readonly IBusCfgEntities busCfgEntities;
        private readonly IKMatrixEntities kMatrixEntities;

        #endregion

        /// <summary>
        /// Worked cases: an unset UpdateBitPosition gives false, -1 is handled the same as unset
        /// and gives false, and any other position such as 7 returns generateSignalValueVariables.
        /// </summary>
        private bool GetGenerateSignalUpdateBitValue(bool generateSignalValueVariables, IObjectBase ecuSignalInstance)
        {
            short? updateBit = kMatrixEntities.SignalInstance.Data.UpdateBitPosition.GetValue(ecuSignalInstance);
            if (updateBit.HasValue == false)
            {
                return false;
            }

            if (updateBit.Value != -1)
            {
                return generateSignalValueVariables;
            }

            return false;
        }

        /// <summary>
        /// The two flags pick one of four accessors, e.g. tx false and coded true reads
        /// CodedInitialValue, while tx true and coded false reads PhysicalDefaultValue.
        /// </summary>
        private string GetValuePropertyString(bool tx, bool coded)
        {
            IBusCfgSignalData busCfgSignalData = busCfgEntities.Signal.Data;
            // Throws if the HIL signal instance is not a child of any bus-configuration signal,
            // which makes the constructor fail as well.
            IObjectBase busCfgSignal = busCfgEntities.SignalInstance.Relations.IsChildOfBusCfgSignal.Children(HilSignalInstance).First();
            IDataAccessor<Object> accessor;
            if (coded)
            {
                if (tx)
                {
                    accessor = busCfgSignalData.CodedDefaultValue;
                }
                else
                {
                    accessor = busCfgSignalData.CodedInitialValue;
                }
            }
            else
            {
                if (tx)
                {
                    accessor = busCfgSignalData.PhysicalDefaultValue;
                }
                else
                {
                    accessor = busCfgSignalData.PhysicalInitialValue;
                }
            }
            Object obj = accessor.GetValue(busCfgSignal);
            if (obj == null)
            {
                return null;
            }
            // Uses the generator's format provider, so things such as the decimal separator follow
            // the generator settings and not the current thread culture.
            return Convert.ToString(obj, genParameters.FormatProvider);
        }
    }
}
