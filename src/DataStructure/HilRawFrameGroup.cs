/*
 * Builds the trace group for one HiL frame's raw payload, either on the send side or the receive
 * side. The constructor finds the ECU frame linked to the HiL frame and derives the group name and
 * the payload variable name from it. It then adds two child variables. A receiving group gets a
 * byte array plus a status word, and a sending group gets a byte array plus a source switch word.
 * Both byte arrays are sized from the ECU frame's payload length.
 */
namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System.Linq;

    using torneTec.Bus.Common.BusDataAccessSupporter.Interfaces.FlexRayDataModel;
    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
    using TorneTec.Hbc.Data;

    internal class HilRawFrameGroup : Group
    {
        private readonly GeneratorParameters genParameters;
        private readonly BDASAccessors bdasAcc;

        /// <summary>
        /// Static because it is called inside the base constructor argument list, where no instance
        /// fields exist yet. Example: with a PDU-based file, short name F1, timing string T and
        /// receiving, the result is "RAW_DATA_F1_T_RX". Without a PDU-based file it is
        /// "RAW_DATA_T_RX".
        /// </summary>
        private static string GetGroupName(IObjectBase ecuFrame, bool isSending, bool isPDUBasedFibexFile, IKMatrixFrame kMatrixFrameIfc)
        {
            if (isPDUBasedFibexFile)
            {
                return string.Format(
                    "RAW_DATA_{0}_{1}_{2}", kMatrixFrameIfc.Data.ShortName.GetValue(ecuFrame), Helper.GetTimingString(ecuFrame, kMatrixFrameIfc), isSending ? "TX" : "RX");
            }

            return string.Format(
                "RAW_DATA_{0}_{1}", Helper.GetTimingString(ecuFrame, kMatrixFrameIfc), isSending ? "TX" : "RX");
        }

        public HilRawFrameGroup(GeneratorParameters genParameters, IObjectBase hilFrame, bool isSending, ITrcElement parent)
            : base(
                GetGroupName(genParameters.BdasAccessors.BusCfgFrameIfc.Relations.ECUFrameRef.Children(hilFrame).First(), isSending, genParameters.IsPDUBasedFibexFile, genParameters.BdasAccessors.KMatrixFrameIfc),
                parent,
                isSending ? ETrcElementType.TxCachedFRHILRawDataBase : ETrcElementType.RxCachedFRHILRawDataBase)
        {
            this.genParameters = genParameters;
            bdasAcc = genParameters.BdasAccessors;
            // Repeats the lookup done for the base call, since that result is not kept. First()
            // throws InvalidOperationException when the HiL frame has no ECU frame reference.
            IObjectBase ecuFrame = bdasAcc.BusCfgFrameIfc.Relations.ECUFrameRef.Children(hilFrame).First();
            string variableName = GetVariableName(ecuFrame, isSending, genParameters.IsPDUBasedFibexFile);

            // The receive and send branches each add exactly two children, in this order: the data
            // variable first, then the control word.
            if (!isSending)
            {
                AddChildElement(CreateRxRawDataVariable(ecuFrame, variableName));
                AddChildElement(CreateRawStatusVariable(variableName));
            }
            else
            {
                AddChildElement(CreateTxRawDataVariable(ecuFrame, variableName));
                AddChildElement(CreateRawSrcSwitchVariable(variableName));
            }
        }

        /// <summary>
        /// The status word is one uint32 named after the data variable, for example
        /// "..._raw_data_status". It gets Fixed and Mapped, like the receive data variable. The two
        /// send-side variables are created without setting these flags.
        /// </summary>
        private Variable CreateRawStatusVariable(string variableName)
        {
            string localVariableName = string.Format("{0}_status", variableName);
            Variable rawStatusVariable = VariableFactory.CreateVariable(
                localVariableName,
                TrcVariableType.GetTrcVariableType(EVariableType.DSFTVarTypeUint32, 1, true),
                this,
                ETrcElementType.RxCachedFRHILRawDataStatus,
                genParameters,
                "Status",
                false);

            rawStatusVariable.SetFlags(ETrcFlag.Fixed | ETrcFlag.Mapped);

            return rawStatusVariable;
        }

        private Variable CreateRawSrcSwitchVariable(string variableName)
        {
            string localVariableName = string.Format("{0}_src_switch", variableName);
            Variable rawSrcSwitchVariable = VariableFactory.CreateVariable(
                localVariableName,
                TrcVariableType.GetTrcVariableType(EVariableType.DSFTVarTypeUint32, 1, true),
                this,
                ETrcElementType.TxCachedFRHILRawDataSrcSwitch,
                genParameters,
                "Switch",
                false);

            return rawSrcSwitchVariable;
        }

        private Variable CreateRxRawDataVariable(IObjectBase ecuFrame, string variableName)
        {
            // Payload length becomes the element count of the uint8 array, so a length of 32 gives
            // 32 bytes. Convert.ToUInt32 throws OverflowException for negative or oversized
            // values.
            var byteLength = System.Convert.ToUInt32(bdasAcc.KMatrixFrameIfc.Data.PayloadLength.GetValue(ecuFrame).Value);

            Variable rxRawDataVariable = VariableFactory.CreateVariable(
                variableName,
                TrcVariableType.GetTrcVariableType(EVariableType.DSFTVarTypeUint8, byteLength, true),
                this,
                ETrcElementType.RxTriggeredFRHILRawDataValue,
                genParameters,
                "RXBytes",
                false);

            rxRawDataVariable.SetFlags(ETrcFlag.Fixed | ETrcFlag.Mapped);

            return rxRawDataVariable;
        }

        private Variable CreateTxRawDataVariable(IObjectBase ecuFrame, string variableName)
        {
            var byteLength = System.Convert.ToUInt32(bdasAcc.KMatrixFrameIfc.Data.PayloadLength.GetValue(ecuFrame).Value);

            Variable txRawDataVariable = VariableFactory.CreateVariable(
                variableName,
                TrcVariableType.GetTrcVariableType(EVariableType.DSFTVarTypeUint8, byteLength, true),
                this,
                ETrcElementType.TxCachedFRHILRawDataManValue,
                genParameters,
                "TXBytes",
                false);

            return txRawDataVariable;
        }

        /// <summary>
        /// Example for a PDU-based file, sending, short name F1 and timing string T:
        /// "dsftcom_tx_frame_cache_F1_T_raw_data". This uses KMatrixShortNameAccessor, while
        /// GetGroupName reads KMatrixFrameIfc.Data.ShortName.
        /// </summary>
        private string GetVariableName(IObjectBase ecuFrame, bool isSending, bool isPDUBasedFibexFile)
        {
            if (isPDUBasedFibexFile)
            {
                return string.Format(
                    "dsftcom_{0}_frame_cache_{1}_{2}_raw_data",
                    isSending ? "tx" : "rx",
                    bdasAcc.KMatrixShortNameAccessor.GetValue(ecuFrame),
                    Helper.GetTimingString(ecuFrame, bdasAcc.KMatrixFrameIfc));
            }

            return string.Format(
                "dsftcom_{0}_frame_cache_{1}_raw_data", isSending ? "tx" : "rx", Helper.GetTimingString(ecuFrame, bdasAcc.KMatrixFrameIfc));
        }
    }
}
