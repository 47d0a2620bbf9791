namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using torneTec.Common.Foundation.BasicDataStructures.Enumerable;
    using torneTec.FlexRayMM.AbstractGenerator.CommonHelpers;
    using torneTec.FlexRayMM.FlexRayDataModel.Interfaces;
    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;
    using TorneTec.Hbc.Data;

    /// <summary>
    /// Represents the TRC group of a HIL signal instance for receiving or sending.
    /// </summary>
    internal class HilSignalInstanceGroup : Group
    {
        /// <summary>The C structure for writing the value manipulation data.</summary>
        private CStructure manipulationData;

        /// <summary>The C structure for writing the value manipulation data, which are global for all values.</summary>
        private CStructure controlData;

        /// <summary>The C structure for receiving and sending.</summary>
        private readonly CStructure rxTxRelevantCStructure;

        /// <summary>
        /// Is a data type suffix needed?
        /// </summary>
        private readonly bool generateDataTypeSuffix;

        /// <summary>
        /// Is a data type conversion in COM given?
        /// </summary>
        private readonly bool dataTypeConversionInCom;

        /// <summary>
        /// Is a generation of physical values with the use of the hilsignal instance desired / needed?
        /// </summary>
        private readonly bool generatePhysicalValueIfPossible;

        /// <summary>The signal instance handler.</summary>
        private readonly SignalInstanceHandler sigInstanceHandler;

        /// <summary>
        /// Is it receiving or sending signal instance node?
        /// </summary>
        private readonly EConfigType configType;

        /// <summary>
        /// Is this a multichannel project?
        /// </summary>
        private readonly bool isMultiChannelProject;

        /// <summary>The channel name.</summary>
        private readonly EChName chName;

        /// <summary>
        /// Is the project pdu-based?
        /// </summary>
        private readonly bool isPDUbased;

        /// <summary>The generator parameters</summary>
        private readonly GeneratorParameters genParameters;
        private readonly IObjectBase ecuNetworkSignal;
        private readonly string unit;
        private readonly bool generateACVariables;
        private readonly EDataTypes physicalDataType;
        private readonly bool isPhysicalValueCreationPossible;
        private readonly IObjectBase ecuCoding;
        private readonly EDataTypes codedDataType;
        private readonly BDASAccessors bdasAcc;

        /// <summary>
        /// Initializes a new instance of the <see cref="HilSignalInstanceGroup"/> class.
        /// </summary>
        /// <param name="genParameters">The generator parameters.</param>
        /// <param name="configType">Type of the configuration.</param>
        /// <param name="generateDataTypeSuffix">Indicates whether a data-type suffix is needed or not.</param>
        /// <param name="pduBased">if set to <c>true</c> [pdu based].</param>
        /// <param name="chName">Name of the ch.</param>
        /// <param name="sigInstanceHandler">The signal instance handler.</param>
        /// <param name="parent">The parent node.</param>
        public HilSignalInstanceGroup(GeneratorParameters genParameters, EConfigType configType, bool generateDataTypeSuffix, bool pduBased, EChName chName, SignalInstanceHandler sigInstanceHandler, ITrcElement parent)
            : base(GetGroupName(sigInstanceHandler, configType, sigInstanceHandler.SendingEcu, pduBased, genParameters.BdasAccessors), parent, ETrcElementType.HILSignalInstanceGroup)
        {
            this.bdasAcc = genParameters.BdasAccessors;
            this.generateDataTypeSuffix = generateDataTypeSuffix;
            this.dataTypeConversionInCom = genParameters.DataTypeConversionInCom;
            this.generatePhysicalValueIfPossible = genParameters.GeneratorSettings.UsePhysicalDataType;
            this.sigInstanceHandler = sigInstanceHandler;
            // The order of these assignments matters. GetEcuCoding reads this.ecuNetworkSignal, so
            // the ECU signal must be set first. GetUnit, GetCodedDataType and
            // GetIsPhysicalValueCreationPossible all read ecuCoding, so the coding must be set
            // before them.
            this.ecuNetworkSignal = GetEcuSignal(sigInstanceHandler.HilSignalInstance, this.bdasAcc);
            this.ecuCoding = this.GetEcuCoding();
            this.configType = configType;

            this.isMultiChannelProject = genParameters.IsMultChProject;
            this.chName = chName;
            this.isPDUbased = pduBased;

            this.genParameters = genParameters;
            this.unit = GetUnit();
            this.generateACVariables = this.GetGenerateACVariables();
            this.codedDataType = this.GetCodedDataType();
            this.isPhysicalValueCreationPossible = this.GetIsPhysicalValueCreationPossible();
            // The physical data type is read only when the coding allows a physical value.
            // Otherwise the field keeps the default value of EDataTypes, so every later use of
            // physicalDataType must stay guarded by isPhysicalValueCreationPossible.
            // GetPhysicalDataType throws an ArgumentException when the coding has no physical
            // type.
            if (this.isPhysicalValueCreationPossible)
            {
                this.physicalDataType = this.GetPhysicalDataType();
            }

            // This structure is built after configType, isPDUbased, codedDataType and the physical
            // type are set, because its field list depends on all of them. It is also built before
            // any child entries exist.
            this.rxTxRelevantCStructure = this.CreateRxTxRelevantCStructure();

            // The TX and RX branches are exclusive. A group holds either the sending entries
            // (manipulation data and control structures, alive counter, inspection values) or the
            // receiving entries, never both.
            if (configType == EConfigType.Sending)
            {
                this.CreateTxEntries();
            }
            else
            {
                this.CreateRxEntries();
            }

            // The external parameters are added after the child entries. The same parameter set is
            // written for both directions, and "isSended" records which direction was used.
            this.CreateExternalParameters();
        }

        /// <summary>
        /// Creates the rx entries.
        /// </summary>
        private void CreateRxEntries()
        {
            // Is the occurring value a code value?
            if (this.CreateRxCodedValue)
            {
                this.AddChildElement(this.CreateRxCodedValueVariable());
            }

            // Is the occurring value a physical value?
            if (this.CreateRxPhysicalValue)
            {
                IVariable newVar = this.CreateRxPhysicalValueVariable();
                // The physical variable is added only when it is not null. The coded variable
                // above is added without this check.
                if (newVar != null)
                {
                    this.AddChildElement(newVar);
                }
            }

            // If the read status port has to be created
            if (this.sigInstanceHandler.CreateReadStatusPort)
            {
                // The status variable is added whenever the handler asks for a read status port,
                // independent of the value variables.
                this.AddChildElement(this.CreateReadStatusVariable(this.isPDUbased));
            }

            // Is it a pdu-based signal and the current "Rx Update bit" existing + connected?
            if (this.isPDUbased && (this.sigInstanceHandler.CreateRxUpdateBitValue))
            {
                this.AddChildElement(this.CreateRxSignalUpdateBitVariable());
            }
        }

        /// <summary>
        /// Creates the tx entries.
        /// </summary>
        private void CreateTxEntries()
        {
            // Create the tx manipulation data struct.
            this.manipulationData = CreateTxManipulationDataStructure(this.sigInstanceHandler.CreateValidityPort);

            // Create the tx modification control struct.
            this.controlData = this.CreateTxManipulationControlStructure();

            // Is At least one alive counter functionality on and the value alias generate set to true in at least on out port?
            if (this.generateACVariables)
            {
                IGroup aliveCounterGroup = this.CreateAliveCounterGroup();
                this.AddChildElement(aliveCounterGroup);
            }

            // Is a datatype conversion in com configured and the project is PDU-Based?
            if (this.dataTypeConversionInCom && this.isPDUbased)
            {
                IGroup txInspectGroup = this.CreateTxInspectGroup();
                this.AddChildElement(txInspectGroup);
            }

            // Is the occurring tx value/values a code value/code values?
            if (this.CreateTxCodedValue)
            {
                this.AddChildElement(this.CreateTxCodedValueVariable(false));
                this.AddChildElement(this.CreateTxCodedValueVariable(true));
            }

            // Is the occurring tx value a physical value?
            if (this.CreateTxPhysicalValue)
            {
                IVariable variable = this.CreateTxPhysicalValueVariable(false);
                this.AddChildElement(variable);
                IVariable dynamicVariable = this.CreateTxPhysicalValueVariable(true);
                this.AddChildElement(dynamicVariable);
            }

            // Is the Tx Validity port existing
            if (this.sigInstanceHandler.CreateValidityPort)
            {
                // Create the validity and the dynamic validity variables.
                this.AddChildElement(this.CreateTxValidityStatusVariable(false, this.isPDUbased));
                this.AddChildElement(this.CreateTxValidityStatusVariable(true, this.isPDUbased));
            }

            // Create the manipulation control variables if one value needs the variable or the alive counter functionality is generated for this Hil Signal Instance.
            if (this.GenerateValueVariables || this.sigInstanceHandler.CreateValidityPort || this.generateACVariables)
            {
                // Create the counter down and the source switch variable.
                this.AddChildElement(this.CreateTXCountdownVariable());
                this.AddChildElement(this.CreateTxSwitchVariable(this.isPDUbased));
            }
        }

        /// <summary>
        /// Creates the tx manipulation control structure.
        /// </summary>
        /// <returns>The tx manipulation control structure.</returns>
        private CStructure CreateTxManipulationControlStructure()
        {
            // source_switch is always present, because the switch variable is the only control
            // entry that is created without a further check on its own field.
            var fields = new List<FieldDefinition>
                             {
                                 // Create a field for the source switch.
                                 new FieldDefinition(32, "source_switch")
                             };

            // Create a field for the countdown (which switches the dynamic value on, if one variable uses the dynamic value).
            if (this.GenerateValueVariables || this.GenerateValidityVariables || this.generateACVariables)
            {
                fields.Add(new FieldDefinition(32, "countdown"));
            }

            // Is the Runtime behavior existent
            if (this.generateACVariables)
            {
                // ac_behavior exists only together with the alive counter group, which holds the
                // Runtime Behavior variable that points to it.
                fields.Add(new FieldDefinition(32, "ac_behavior"));
            }

            var dataStructure = new CStructure(this.GetStructureName(ESignalCStructureType.TXManipulationControl), fields);
            return dataStructure;
        }

        /// <summary>
        /// Creates the tx manipulation data structure.
        /// </summary>
        /// <param name="createValidity">if set to <c>true</c> [create validity].</param>
        /// <returns>The tx manipulation data structure.</returns>
        private CStructure CreateTxManipulationDataStructure(bool createValidity)
        {
            var fields = new List<FieldDefinition>();
            if (this.GenerateValueVariables)
            {
                // The constant and dynamic value fields exist only when value variables are made.
                // Both the coded and the physical TX variables point to these two fields, so at
                // most one TX variant can use them with this type.
                fields.Add(new FieldDefinition(GetVariableType(this.TxValueDataType, false), "constant_value"));
                fields.Add(new FieldDefinition(GetVariableType(this.TxValueDataType, false), "dynamic_value"));
            }

            if (createValidity)
            {
                // These status fields are 32 bit. They match the Coded_UInt32 validity variables
                // that point to them.
                fields.Add(new FieldDefinition(32, "constant_status"));
                fields.Add(new FieldDefinition(32, "dynamic_status"));
            }

            if (generateACVariables)
            {
                // All alive counter fields use the coded data type, because the counter is written
                // as a coded value.
                fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "ac_value"));
                fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "ac_offset"));
                fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "ac_start_value"));
                fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "ac_stop_value"));
                fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "ac_increment"));
            }

            CStructure dataStructure = new CStructure(this.GetStructureName(ESignalCStructureType.TXManipulationData), fields);
            return dataStructure;
        }

        /// <summary>
        /// Creates the rx tx relevant cstructure.
        /// </summary>
        /// <returns>The rx tx relevant CStructure.</returns>
        private CStructure CreateRxTxRelevantCStructure()
        {
            var fields = new List<FieldDefinition>
                              {
                                  new FieldDefinition(32, "status"),
                                  new FieldDefinition(GetVariableType(this.codedDataType, false), "value")
                              };
            // The physical and SL fields exist only with conversion in COM. Without it the
            // physical value is derived from "value" by a scale and needs no field of its own.
            if (this.dataTypeConversionInCom)
            {
                if (this.isPhysicalValueCreationPossible)
                {
                    fields.Add(new FieldDefinition(GetVariableType(this.physicalDataType, false), "phys_value"));
                }

                // Lets look, if the sl port exists
                if ((this.configType == EConfigType.Sending) || this.IsInternal)
                {
                    // If a sl port exists, we create still a the available values.
                    if (this.IsConfiguredForSL)
                    {
                        fields.Add(new FieldDefinition(GetVariableType(this.codedDataType, false), "tx_sl_value"));
                        // tx_sl_phys_value is added only when a physical type exists, because
                        // physicalDataType is unset otherwise.
                        if (this.isPhysicalValueCreationPossible)
                        {
                            fields.Add(new FieldDefinition(GetVariableType(this.physicalDataType, false), "tx_sl_phys_value"));
                        }
                    }
                }
            }

            CStructure dataStructure = new CStructure(this.GetStructureName(ESignalCStructureType.TXRXData), fields);
            return dataStructure;
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <param name="hilSignalInstanceHandler">The HIL signal instance handler.</param>
        /// <param name="configType">Type of the configuration.</param>
        /// <param name="sendingEcu">The sending ECU.</param>
        /// <param name="pduBased">if set to <c>true</c> [pdu based].</param>
        /// <param name="bdasAccessors">The <see cref="BDASAccessors"/> object, which holds all once accessed
        /// BDAS accessors.</param>
        /// <returns>The name of the group.</returns>
        private static string GetGroupName(SignalInstanceHandler hilSignalInstanceHandler, EConfigType configType, IObjectBase sendingEcu, bool pduBased, BDASAccessors bdasAccessors)
        {
            var ret = new StringBuilder();
            ret.Append(bdasAccessors.KMatrixShortNameAccessor.GetValue(GetEcuSignal(hilSignalInstanceHandler.HilSignalInstance, bdasAccessors)));
            IObjectBase hilSignalInstance = hilSignalInstanceHandler.HilSignalInstance;

            // Check the ecu which sends the physical values.
            if (IsSendedFromMoreThanOneEcuAndIsNotXCP(hilSignalInstanceHandler, bdasAccessors) || IsNM(hilSignalInstance, bdasAccessors))
            {
                // In the group name the sending ECU is added only for frame-based projects. The C
                // structure name in GetStructureName adds it whenever an ECU is known, so the two
                // names can differ for PDU-based signals. For example, signal "Spd" from "Ecu1",
                // receiving and not PDU-based, gives the group name "Spd_<Ecu1>_IN".
                if (!pduBased && sendingEcu != null)
                {
                    ret.AppendFormat("_<{0}>", bdasAccessors.KMatrixShortNameAccessor.GetValue(sendingEcu));
                }
            }

            ret.Append(configType == EConfigType.Sending ? "_OUT" : "_IN");
            return ret.ToString();
        }

        /// <summary>
        /// Gets the name of the structure.
        /// </summary>
        /// <param name="structureType">Type of the structure.</param>
        /// <returns>The structure name.</returns>
        private string GetStructureName(ESignalCStructureType structureType)
        {
            var ret = new StringBuilder();
            // The structure name is built from these parts in this order: prefix, signal short
            // name, optional sending ECU, optional channel, optional manipulation suffix, optional
            // "_in". For example, signal "Spd", ECU "Ecu1", a multichannel project and the
            // manipulation data structure give "dsftcom_Spd_Ecu1_ch" followed by the channel name
            // and then "_out_ManipulationData".
            ret.AppendFormat("dsftcom_{0}", this.bdasAcc.KMatrixShortNameAccessor.GetValue(GetEcuSignal(this.HilSignalInstance, bdasAcc)));

            // Check the ecu which sends the physical values.
            if (IsSendedFromMoreThanOneEcuAndIsNotXCP(this.sigInstanceHandler, this.bdasAcc) || IsNM(this.HilSignalInstance, this.bdasAcc))
            {
                if (this.SendingEcu != null)
                {
                    ret.AppendFormat("_{0}", this.bdasAcc.KMatrixShortNameAccessor.GetValue(this.SendingEcu));
                }
            }

            if (isMultiChannelProject)
            {
                // The channel enum value is turned into text by its ToString during the string
                // concatenation.
                ret.Append("_ch" + chName);
            }

            // If it is the manipulation structure for writing to the frame then a special ending has to be given.
            if (structureType == ESignalCStructureType.TXManipulationControl)
            {
                ret.Append("_out_ManipulationControl");
            }
            else if (structureType == ESignalCStructureType.TXManipulationData)
            {
                ret.Append("_out_ManipulationData");
            }

            // Only a receiving group of an internal signal gets "_in". This keeps its structure
            // name apart from the sending group of the same signal, which would otherwise build
            // the same name.
            if (this.IsInternal && this.configType != EConfigType.Sending)
            {
                ret.Append("_in");
            }

            return ret.ToString();
        }

        /// <summary>
        /// Gets the name of the variable FT com.
        /// </summary>
        /// <param name="pointer">The pointer.</param>
        /// <returns>The variable FT com name.</returns>
        private string GetVariableFTComName(ESignalCStructurePointer pointer)
        {
            // The variable name is the structure name, an underscore and the pointer enum turned
            // into text. For example, the Value pointer of structure "dsftcom_Spd" gives
            // "dsftcom_Spd_" followed by the text of that enum value.
            var ret = new StringBuilder();
            ret.Append(this.GetFTComVariablePrefix(pointer));
            ret.Append("_");
            ret.Append(GlobalHelper.EnumToString(pointer));
            return ret.ToString();
        }

        /// <summary>
        /// Gets the FT com variable prefix.
        /// </summary>
        /// <param name="pointer">The pointer.</param>
        /// <returns>The FT com variable prefix.</returns>
        private string GetFTComVariablePrefix(ESignalCStructurePointer pointer)
        {
            // This switch decides which C structure a pointer lives in. Status, value, physical
            // value, SL values and the update bit belong to the RX/TX data structure. Every other
            // pointer (constant and dynamic values, validity, alive counter fields) belongs to the
            // TX manipulation data structure. A new pointer that belongs to the RX/TX data must be
            // added to the case list, otherwise it falls into the default branch.
            switch (pointer)
            {
                case ESignalCStructurePointer.Status:
                case ESignalCStructurePointer.Value:
                case ESignalCStructurePointer.Phys_value:
                case ESignalCStructurePointer.Tx_sl_value:
                case ESignalCStructurePointer.Tx_sl_phys_value:
                case ESignalCStructurePointer.Rx_update_bit_value:
                    return this.GetStructureName(ESignalCStructureType.TXRXData);
                default:
                    return this.GetStructureName(ESignalCStructureType.TXManipulationData);
            }
        }

        /// <summary>
        /// Determines whether the signal is a network management signal (only for PDU based)
        /// </summary>
        /// <param name="hilSignalInstance">The hil signal instance.</param>
        /// <param name="bdasAccessors">The <see cref="BDASAccessors"/> object, which holds all once accessed
        /// BDAS accessors.</param>
        /// <returns>
        ///     <c>true</c> if the frame type is NM (<seealso cref="EFrameContentType"/>); otherwise <c>false</c> .
        /// </returns>
        private static bool IsNM(IObjectBase hilSignalInstance, BDASAccessors bdasAccessors)
        {
            // The NM check follows the ECU signal instance to its frame. First throws when the HIL
            // signal instance has no ECU signal instance or no frame, and .Value throws when the
            // frame content type is not set.
            IObjectBase ecuSignalInstance = bdasAccessors.BusCfgSignalInstanceIfc.Relations.ECUSignalInstanceRef.Children(hilSignalInstance).First();
            IObjectBase kMatrixFrame = bdasAccessors.KMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixFrame.Children(ecuSignalInstance).First();

            EFrameContentType frameContentType = bdasAccessors.KMatrixFrameIfc.Data.FrameContentType.GetValue(kMatrixFrame).Value;
            return frameContentType == EFrameContentType.NM;
        }

        /// <summary>
        /// Determines whether the signal is sended from more than one ECU and is not a XCP signal.
        /// </summary>
        ///
        /// <param name="signalInstanceHandler">The signal instance handler.</param>
        /// <param name="bdasAccessors">The <see cref="BDASAccessors"/> object, which holds all once accessed
        /// BDAS accessors.</param>
        ///
        /// <returns>
        ///   <c>true</c> if the signal is sended from more than one ECU and is not a XCP signal; otherwise, <c>false</c> .
        /// </returns>
        private static bool IsSendedFromMoreThanOneEcuAndIsNotXCP(SignalInstanceHandler signalInstanceHandler, BDASAccessors bdasAccessors)
        {
            // Check if the Mapped Signal Instance is a XCP Signal
            if (Helper.SignalInstanceIsXCPSignal(signalInstanceHandler.HilSignalInstance))
            {
                return false;
            }

            IObjectBase ecuSignal = GetEcuSignal(signalInstanceHandler.HilSignalInstance, bdasAccessors);
            String connectedChannel = signalInstanceHandler.NameOfConnectedChannel;
            IEnumerable<IObjectBase> sendEcus = CommonDMChecker.GetSendingEcusOfKmatrixSignal(ecuSignal, true, connectedChannel);

            // This is true when at least two sending ECUs are found on the connected channel. One
            // ECU, or an empty sequence, gives false.
            return CompareEnumerables.HasAtLeastCountValues(sendEcus, 2);
        }

        /// <summary>
        /// Creates the rx coded value variable.
        /// </summary>
        ///
        /// <returns>The coded value variable.</returns>
        private IVariable CreateRxCodedValueVariable()
        {
            var codedValueName = "Value" + (this.generateDataTypeSuffix ? GetTypeString(this.codedDataType) : string.Empty);
            return CreateNonStructVariable(codedValueName, ESignalCStructurePointer.Value, this.codedDataType, this, ETrcElementType.TRCValue, ETrcFlag.Read, string.Empty, sigInstanceHandler.RxCodedInitialValue);
        }

        /// <summary>
        /// Creates the rx physical value variable.
        /// </summary>
        ///
        /// <returns>The physical value variable.</returns>
        private IVariable CreateRxPhysicalValueVariable()
        {
            var physicalValueName = "Physical Value" + (this.generateDataTypeSuffix ? GetTypeString(this.physicalDataType) : string.Empty);
            // Without conversion in COM the physical variable points to the coded "value" field
            // with the coded type and the coded initial value. The scale set below turns it into
            // the physical value.
            ESignalCStructurePointer sigPointer = this.dataTypeConversionInCom ? ESignalCStructurePointer.Phys_value : ESignalCStructurePointer.Value;
            string initialValue = this.dataTypeConversionInCom ? this.sigInstanceHandler.RxPhysicalInitialValue : this.sigInstanceHandler.RxCodedInitialValue;
            var newVar = (Variable)this.CreateNonStructVariable(physicalValueName, sigPointer, this.dataTypeConversionInCom ? this.physicalDataType : this.codedDataType, this, ETrcElementType.TRCPhysValue, ETrcFlag.Read, this.unit, initialValue);

            // Without conversion in COM the physical value is calculated by a linear scale.
            if (!this.dataTypeConversionInCom)
            {
                // Only linear codings get a scale. For any other conversion type the variable
                // shows the coded value unscaled. .Value throws when the coding has no conversion
                // type.
                ECodedToPhysConversionType conversionType = this.bdasAcc.KMatrixCodingIfc.Data.CodedToPhysConversionType.GetValue(this.ecuCoding).Value;
                if (conversionType == ECodedToPhysConversionType.Linear)
                {
                    string offset = this.bdasAcc.KMatrixCodingIfc.Data.N0.GetValue(this.ecuCoding);
                    string factor = this.bdasAcc.KMatrixCodingIfc.Data.N1.GetValue(this.ecuCoding);
                    // N1 is passed as the factor and N0 as the single offset, so the physical
                    // value is N0 + N1 * coded. For example, N0 = -40 and N1 = 0.5 turn a coded
                    // value of 100 into 10.
                    newVar.SetScale(factor, new[] { offset });
                }
            }

            return newVar;
        }

        /// <summary>
        /// Creates the read status variable.
        /// </summary>
        /// <param name="pduBased">if set to <c>true</c> [pdu based].</param>
        /// <returns>The read status variable.</returns>
        private IVariable CreateReadStatusVariable(bool pduBased)
        {
            // PDU-based projects call it "Status". Frame-based ones get "Combined Status". The
            // initial value is given as the text "2".
            string alias = pduBased ? "Status" : "Combined Status";
            return this.CreateNonStructVariable(alias, ESignalCStructurePointer.Status, EDataTypes.Coded_UInt32, this, ETrcElementType.TRCStatus, ETrcFlag.Read, string.Empty, "2");
        }

        /// <summary>
        /// Creates the rx signal update bit variable.
        /// </summary>
        ///
        /// <returns>The signal update bit variable.</returns>
        private IVariable CreateRxSignalUpdateBitVariable()
        {
            return this.CreateNonStructVariable("Update Bit Value", ESignalCStructurePointer.Rx_update_bit_value, EDataTypes.Coded_UInt32, this, ETrcElementType.TRCUpdateBitValue, ETrcFlag.Read, string.Empty, "0");
        }

        /// <summary>
        /// Creates the tx coded value variable.
        /// </summary>
        ///
        /// <param name="asDynamicValue">
        ///   if set to <c>true</c> [is dynamic value].
        /// </param>
        ///
        /// <returns>The coded value variable.</returns>
        private IVariable CreateTxCodedValueVariable(bool asDynamicValue)
        {
            var codedValueName = "Value";
            if (asDynamicValue)
            {
                codedValueName = "Dynamic " + codedValueName;
            }

            // The type suffix comes after the "Dynamic " prefix. For example, a dynamic uint16
            // value gives "Dynamic Value (uint16)".
            codedValueName += this.generateDataTypeSuffix ? GetTypeString(this.codedDataType) : string.Empty;

            // The 6-argument overload sets neither flags nor unit, so TX values stay without the
            // Read flag.
            return CreateNonStructVariable(codedValueName, asDynamicValue ? ESignalCStructurePointer.Dynamic_value : ESignalCStructurePointer.Constant_value, this.codedDataType, this, asDynamicValue ? ETrcElementType.TXDynCodedValue : ETrcElementType.TRCValue, sigInstanceHandler.TxCodedDefaultValue);
        }

        /// <summary>
        /// Creates the tx physical value variable.
        /// </summary>
        ///
        /// <param name="asDynamicValue">
        ///   if set to <c>true</c> [is dynamic value].
        /// </param>
        ///
        /// <returns>The physical value variable.</returns>
        private IVariable CreateTxPhysicalValueVariable(bool asDynamicValue)
        {
            var physicalValueName = new StringBuilder();
            physicalValueName.Append(asDynamicValue ? "Dynamic Physical Value" : "Physical Value");
            physicalValueName.Append(this.generateDataTypeSuffix ? GetTypeString(this.physicalDataType) : string.Empty);

            // The default value must match the type the variable points to: the physical default
            // with conversion in COM, otherwise the coded default, which the scale then shows as
            // physical.
            string defaultValue = this.dataTypeConversionInCom ? this.sigInstanceHandler.TxPhysicalDefaultValue : this.sigInstanceHandler.TxCodedDefaultValue;
            var newVar = (Variable)this.CreateNonStructVariable(physicalValueName.ToString(), asDynamicValue ? ESignalCStructurePointer.Dynamic_value : ESignalCStructurePointer.Constant_value, this.dataTypeConversionInCom ? this.physicalDataType : this.codedDataType, this, asDynamicValue ? ETrcElementType.TXDynPhysValue : ETrcElementType.TRCPhysValue, defaultValue);

            // Without conversion in COM the physical value is calculated by a linear scale.
            if (!this.dataTypeConversionInCom)
            {
                ECodedToPhysConversionType conversionType = this.bdasAcc.KMatrixCodingIfc.Data.CodedToPhysConversionType.GetValue(this.ecuCoding).Value;
                if (conversionType == ECodedToPhysConversionType.Linear)
                {
                    string offset = this.bdasAcc.KMatrixCodingIfc.Data.N0.GetValue(this.ecuCoding);
                    string factor = this.bdasAcc.KMatrixCodingIfc.Data.N1.GetValue(this.ecuCoding);
                    newVar.SetScale(factor, new[] { offset });
                }
            }

            // Here the unit is set whenever it is not null, so an empty unit is still set. The
            // 8-argument CreateNonStructVariable skips empty units.
            if (this.unit != null)
            {
                newVar.SetUnit(this.unit);
            }

            return newVar;
        }

        /// <summary>
        /// Creates the tx validity status variable.
        /// </summary>
        ///
        /// <param name="asDynamicValue">
        ///   if set to <c>true</c> [is dynamic value].
        /// </param>
        /// <param name="pduBased">if set to <c>true</c> [pdu based].</param>
        /// <returns> The validity status variable.</returns>
        private IVariable CreateTxValidityStatusVariable(bool asDynamicValue, bool pduBased)
        {
            // The nested conditions give four names. Dynamic and PDU-based gives "Dynamic
            // Validity". Dynamic and frame-based gives "Dynamic Validity Status". Constant and
            // PDU-based gives "Validity". Constant and frame-based gives "Validity Status".
            string alias = asDynamicValue ? pduBased ? "Dynamic Validity" : "Dynamic Validity Status" : pduBased ? "Validity" : "Validity Status";
            ESignalCStructurePointer sigPointer = asDynamicValue ? ESignalCStructurePointer.Dynamic_status : ESignalCStructurePointer.Constant_status;
            return CreateNonStructVariable(alias, sigPointer, EDataTypes.Coded_UInt32, this, asDynamicValue ? ETrcElementType.TXDynValidityStatus : ETrcElementType.TXValidityStatus, string.Empty);
        }

        /// <summary>
        /// Creates the TX countdown Name of the new counter down TRC variable.
        /// </summary>
        ///
        /// <returns> The TX countdown variable.</returns>
        private IVariable CreateTXCountdownVariable()
        {
            // The countdown and switch are members of the control structure, so CreateVariable is
            // used. It addresses them through the structure and not through a pointer name.
            return this.CreateVariable("Countdown Value", "countdown", this.controlData, EDataTypes.Coded_UInt32, this, ETrcElementType.TXCountdown, string.Empty);
        }

        /// <summary>
        /// Creates the tx switch variable.
        /// </summary>
        /// <param name="pduBased">if set to <c>true</c> [pdu based].</param>
        /// <returns> The TX switch variable.</returns>
        private IVariable CreateTxSwitchVariable(bool pduBased)
        {
            // When alive counter variables exist the switch starts with the value "2". Otherwise
            // it gets no value.
            string valueProperty = this.generateACVariables ? "2" : string.Empty;

            var varName = pduBased ? "Source Switch" : "Switch";
            return this.CreateVariable(varName, "source_switch", this.controlData, EDataTypes.Coded_UInt32, this, ETrcElementType.TXSwitch, valueProperty);
        }

        /// <summary>
        /// Creates the TX countdown alive counter variable.
        /// </summary>
        /// <param name="trcParent">The TRC Parent.</param>
        /// <returns>The alive counter behavior variable.</returns>
        private IVariable CreateTXACBehaviorVariable(ITrcElement trcParent)
        {
            // The behavior variable starts with the value "1" and lives in the control structure,
            // not in the manipulation data.
            return this.CreateVariable("Runtime Behavior", "ac_behavior", this.controlData, EDataTypes.Coded_UInt32, trcParent, ETrcElementType.TXACBehavior, "1");
        }

        /// <summary>
        /// Creates the AC value variable.
        /// </summary>
        /// <param name="trcParent">The TRC Parent.</param>
        /// <returns>The AC value variable.</returns>
        private IVariable CreateACValueVariable(ITrcElement trcParent)
        {
            // GetACStartValue may be null. ToString on an empty int? gives an empty string, so the
            // variable then has no initial value.
            string valueProperty = this.GetACStartValue().ToString();
            return this.CreateNonStructVariable("Value", ESignalCStructurePointer.Ac_value, this.codedDataType, trcParent, ETrcElementType.ACValue, ETrcFlag.Read, string.Empty, valueProperty);
        }

        /// <summary>
        /// Creates the AC offset variable.
        /// </summary>
        /// <param name="trcParent">The TRC parent.</param>
        /// <returns>The AC Offset variable.</returns>
        private IVariable CreateACOffsetVariable(ITrcElement trcParent)
        {
            return this.CreateNonStructVariable("Offset", ESignalCStructurePointer.Ac_offset, this.codedDataType, trcParent, ETrcElementType.ACOffset, string.Empty);
        }

        /// <summary>
        /// Creates the alive counter group.
        /// </summary>
        /// <returns>The AC Group.</returns>
        private IGroup CreateAliveCounterGroup()
        {
            // The group takes this group as its parent, and its variables take the new group as
            // their TRC parent, so they appear nested under "AliveCounter".
            var group = new Group("AliveCounter", this, ETrcElementType.ACGroup);

            group.AddChildElement(this.CreateACValueVariable(group));
            group.AddChildElement(this.CreateTXACBehaviorVariable(group));
            group.AddChildElement(this.CreateACOffsetVariable(group));

            return group;
        }

        /// <summary>
        /// Creates the tx inspect group.
        /// </summary>
        /// <returns>The TXInspect Group.</returns>
        private IGroup CreateTxInspectGroup()
        {
            var group = new Group("Tx Inspect", this, ETrcElementType.TXInspectGroup);

            IVariable mainTxValue;

            // Lets look, if we want and we can generate the physical values
            if (this.GeneratePhysicalValueIfPossible && this.isPhysicalValueCreationPossible)
            {
                mainTxValue = this.CreatePhysicalTxValueVariable(group);
            }
            else
            {
                mainTxValue = this.CreateCodedTxValueVariable(group);
            }

            group.AddChildElement(mainTxValue);

            // Lets look, if the sl port exists and we can generate the physical sl values
            if (this.IsConfiguredForSL)
            {
                IVariable slTxValue;
                // The SL variant follows the default SL data type of the bus signal, not the
                // physical-value setting. A physical SL variant needs a physical type, and
                // tx_sl_phys_value exists only when physical creation is possible, so the coded
                // variant is taken otherwise.
                if (this.IsSLDataTypePhysical && this.isPhysicalValueCreationPossible)
                {
                    slTxValue = this.CreatePhysicalSLTxValueVariable(group);
                }
                else
                {
                    slTxValue = this.CreateCodedSLTxValueVariable(group);
                }

                group.AddChildElement(slTxValue);
            }

            return group;
        }

        /// <summary>
        /// Creates the coded SL tx value variable.
        /// </summary>
        /// <param name="trcParent">The TRC parent.</param>
        /// <returns>The Available value variable.</returns>
        private IVariable CreateCodedSLTxValueVariable(ITrcElement trcParent)
        {
            return this.CreateNonStructVariable("Available SL Value", ESignalCStructurePointer.Tx_sl_value, this.codedDataType, trcParent, ETrcElementType.TXCodedAvailableValue, ETrcFlag.Read, string.Empty, this.sigInstanceHandler.TxCodedDefaultValue);
        }

        /// <summary>
        /// Creates the physical SL tx value variable.
        /// </summary>
        /// <param name="trcParent">The TRC parent.</param>
        /// <returns>The SL Value variable.</returns>
        private IVariable CreatePhysicalSLTxValueVariable(ITrcElement trcParent)
        {
            var physValue = this.dataTypeConversionInCom ? sigInstanceHandler.TxPhysicalDefaultValue : sigInstanceHandler.TxCodedDefaultValue;
            return this.CreateNonStructVariable("Available SL Physical Value", ESignalCStructurePointer.Tx_sl_phys_value, this.physicalDataType, trcParent, ETrcElementType.TXPhysAvailableValue, ETrcFlag.Read, unit, physValue);
        }
        
        /// <summary>
        /// Creates the coded tx value variable.
        /// </summary>
        /// <param name="trcParent">The TRC parent.</param>
        /// <returns>The TXValue variable.</returns>
        private IVariable CreateCodedTxValueVariable(ITrcElement trcParent)
        {
            return this.CreateNonStructVariable("Tx Value", ESignalCStructurePointer.Value, this.codedDataType,  trcParent , ETrcElementType.TXValue, ETrcFlag.Read, string.Empty, this.sigInstanceHandler.TxCodedDefaultValue);
        }

        /// <summary>
        /// Creates the physical tx value variable.
        /// </summary>
        /// <param name="trcParent">The TRC Parent.</param>
        /// <returns>The Physical value variable.</returns>
        private IVariable CreatePhysicalTxValueVariable(ITrcElement trcParent)
        {
            string physValue = this.dataTypeConversionInCom ? this.sigInstanceHandler.TxPhysicalDefaultValue : this.sigInstanceHandler.TxCodedDefaultValue;
            return CreateNonStructVariable("Tx Physical Value", ESignalCStructurePointer.Phys_value, this.physicalDataType, trcParent, ETrcElementType.TXPhysValue, ETrcFlag.Read, unit, physValue);
        }

        /// <summary>
        /// Gets the type of the variable.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <param name="isPointer">if set to <c>true</c> [is pointer].</param>
        /// <returns>The variable type.</returns>
        private static TrcVariableType GetVariableType(EDataTypes dataType, bool isPointer)
        {
            switch (dataType)
            {
                case EDataTypes.Coded_UInt8:
                    return TrcVariableType.GetTrcVariableType(EVariableType.UINT8, isPointer);
                case EDataTypes.Coded_Int8:
                    return TrcVariableType.GetTrcVariableType(EVariableType.INT8, isPointer);
                case EDataTypes.Coded_UInt16:
                    return TrcVariableType.GetTrcVariableType(EVariableType.UINT16, isPointer);
                case EDataTypes.Coded_Int16:
                    return TrcVariableType.GetTrcVariableType(EVariableType.INT16, isPointer);
                case EDataTypes.Coded_UInt32:
                    return TrcVariableType.GetTrcVariableType(EVariableType.UINT32, isPointer);
                case EDataTypes.Coded_Int32:
                    return TrcVariableType.GetTrcVariableType(EVariableType.INT32, isPointer);
                case EDataTypes.Coded_UInt64:
                case EDataTypes.Coded_Int64:
                case EDataTypes.ASCII:
                case EDataTypes.OPAQUE:
                    // Types with no scalar TRC equivalent (64-bit integers, ASCII, opaque) are
                    // shown as an 8-element uint8 array. Unknown types fall back to a single
                    // uint8.
                    return TrcVariableType.GetTrcVariableType(EVariableType.UINT8, 8, isPointer);
                case EDataTypes.Float32:
                    return TrcVariableType.GetTrcVariableType(EVariableType.FLOAT32, isPointer);
                case EDataTypes.Float64:
                    return TrcVariableType.GetTrcVariableType(EVariableType.FLOAT64, isPointer);
                default:
                    return TrcVariableType.GetTrcVariableType(EVariableType.UINT8, isPointer);
            }
        }

        /// <summary>
        /// Gets the type of the data.
        /// </summary>
        /// <param name="dataType">Type of the data.</param>
        /// <returns>The data as string.</returns>
        private static string GetTypeString(EDataTypes dataType)
        {
            StringBuilder typeString = new StringBuilder();
            // The suffix is wrapped in a leading space and parentheses. For example, Float32 gives
            // " (float32)" and OPAQUE gives " (OTHER)".
            typeString.Append(" (");
            switch (dataType)
            {
                case EDataTypes.Coded_UInt8:
                    {
                        typeString.Append("uint8");
                        break;
                    }

                case EDataTypes.Coded_Int8:
                    {
                        typeString.Append("int8");
                        break;
                    }

                case EDataTypes.Coded_UInt16:
                    {
                        typeString.Append("uint16");
                        break;
                    }

                case EDataTypes.Coded_Int16:
                    {
                        typeString.Append("int16");
                        break;
                    }

                case EDataTypes.Coded_UInt32:
                    {
                        typeString.Append("uint32");
                        break;
                    }

                case EDataTypes.Coded_Int32:
                    {
                        typeString.Append("int32");
                        break;
                    }

                case EDataTypes.Coded_UInt64:
                    {
                        typeString.Append("uint64");
                        break;
                    }

                case EDataTypes.Coded_Int64:
                    {
                        typeString.Append("int64");
                        break;
                    }

                case EDataTypes.Float32:
                    {
                        typeString.Append("float32");
                        break;
                    }

                case EDataTypes.Float64:
                    {
                        typeString.Append("float64");
                        break;
                    }

                case EDataTypes.ASCII:
                    {
                        typeString.Append("ASCII");
                        break;
                    }

                case EDataTypes.OPAQUE:
                    {
                        typeString.Append("OTHER");
                        break;
                    }

                default:
                    {
                        typeString.Append("uint8");
                        break;
                    }
            }

            typeString.Append(")");
            return typeString.ToString();
        }

        /// <summary>
        /// Creates a C-structure variable, which is not a structure.
        /// </summary>
        /// <param name="alias">
        ///   The alias of the variable.
        /// </param>
        /// <param name="ePointer">The pointer.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="trcParent">The tRC parent.</param>
        /// <param name="trcElementType">Type of the tRC element.</param>
        /// <param name="valueProperty"> The value property.</param>
        /// <returns>A new IVariable.</returns>
        private IVariable CreateNonStructVariable(string alias, ESignalCStructurePointer ePointer, EDataTypes dataType, ITrcElement trcParent, ETrcElementType trcElementType, string valueProperty)
        {
            // Variables outside a structure are typed as pointers (true), because the name refers
            // to a structure member through its pointer name.
            return VariableFactory.CreateVariable(GetVariableFTComName(ePointer), GetVariableType(dataType, true), trcParent, trcElementType, genParameters, alias, isPDUbased, valueProperty);
        }

        /// <summary>
        /// Creates the NonStructVariable.
        /// </summary>
        /// <param name="alias">The alias.</param>
        /// <param name="ePointer">The pointer in the structur.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="trcParent">The TRC parent.</param>
        /// <param name="trcElementType">Type of the TRC element.</param>
        /// <param name="flags">The flags.</param>
        /// <param name="unitParameter">The unit.</param>
        /// <param name="valueParameter">The value.</param>
        /// <returns>The variable.</returns>
        private IVariable CreateNonStructVariable(string alias, ESignalCStructurePointer ePointer, EDataTypes dataType, ITrcElement trcParent, ETrcElementType trcElementType, ETrcFlag flags, string unitParameter, string valueParameter)
        {
            Variable newVar = VariableFactory.CreateVariable(GetVariableFTComName(ePointer), GetVariableType(dataType, true), trcParent, trcElementType, genParameters, alias, isPDUbased, valueParameter);
            newVar.SetFlags(flags);
            // An empty or null unit leaves the variable without a unit.
            if (!string.IsNullOrEmpty(unitParameter))
            {
                newVar.SetUnit(unitParameter);
            }

            return newVar;
        }

        /// <summary>
        /// Creates a C-structure variable, which is part of a structure.
        /// </summary>
        /// <param name="alias">The alias of the variable.</param>
        /// <param name="nameInCStructure">Name in C structure.</param>
        /// <param name="cStructure">The C structure.</param>
        /// <param name="dataType">The data type.</param>
        /// <param name="trcParent">The tRC parent.</param>
        /// <param name="trcElementType">Type of the tRC element.</param>
        /// <param name="valuePropertyValue">The value property value.</param>
        /// <returns>A new IVariable.</returns>
        private IVariable CreateVariable(string @alias, string nameInCStructure, CStructure cStructure, EDataTypes dataType, ITrcElement trcParent, ETrcElementType trcElementType, string valuePropertyValue)
        {
            // Members inside a structure are not pointers (false). Their name is built from the
            // structure and the member name.
            return VariableFactory.CreateVariable(Helper.GetStructureArrayString(nameInCStructure, cStructure), GetVariableType(dataType, false), trcParent, trcElementType, genParameters, alias, isPDUbased, valuePropertyValue);
        }

        /// <summary>
        /// Gets a value indicating whether this instance is internal.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is internal; otherwise, <c>false</c>.
        /// </value>
        private bool IsInternal
        {
            get
            {
                bool inPortConnectedWithTask = false;
                bool outPortConnectedWithTask = false;
                // First throws when the instance has no bus configuration signal. The two flags
                // are not reset per loop pass, so an in port connected under one entry and an out
                // port connected under a later one also give true.
                IObjectBase busCfgSignal = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgSignal.Children(this.HilSignalInstance).First();
                foreach (IObjectBase busCfgSignalInstance in this.bdasAcc.BusCfgSignalIfc.Relations.IsParentOfBusCfgSignalInstance.Children(busCfgSignal))
                {
                    IEnumerable<IObjectBase> inPorts = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgInPort.Children(busCfgSignalInstance);
                    foreach (IObjectBase inPort in inPorts)
                    {
                        if (CommonDMChecker.IsConnectedWithTask(inPort))
                        {
                            inPortConnectedWithTask = true;
                        }
                    }

                    IEnumerable<IObjectBase> outPorts = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort.Children(busCfgSignalInstance);
                    foreach (IObjectBase outPort in outPorts)
                    {
                        if (CommonDMChecker.IsConnectedWithTask(outPort))
                        {
                            outPortConnectedWithTask = true;
                        }
                    }

                    if (outPortConnectedWithTask)
                    {
                        if (inPortConnectedWithTask)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Is the signal configured for SL?
        /// </summary>
        /// <value> A value indicating whether this instance is configured for SL.</value>
        private bool IsConfiguredForSL
        {
            get
            {
                // The port is the out port for sending and the in port for receiving. First throws
                // when the instance has no such port, and .Value throws when SL block generation
                // is not set.
                IRelationAccessor childAccessor = this.configType == EConfigType.Sending ? this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort : this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgInPort;
                IObjectBase abstractPort = childAccessor.Children(this.HilSignalInstance).First();
                return this.bdasAcc.BusCfgAbstractPortIfc.Data.SLBlockGeneration.GetValue(abstractPort).Value;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is SL datatype physical.
        /// </summary>
        /// <value> A value indicating whether this instance is sl datatype physical.</value>
        private bool IsSLDataTypePhysical
        {
            get
            {
                IObjectBase busCfgSignal = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgSignal.Children(this.HilSignalInstance).First();
                // .Value throws when the bus signal has no default SL data type.
                EDataTypeTypes dataTypeType = this.bdasAcc.BusCfgSignalIfc.Data.DefaultSLDataType.GetValue(busCfgSignal).Value;
                return EDataTypeTypes.Physical == dataTypeType;
            }
        }

        /// <summary>
        /// Create the coded version of the tx value
        /// </summary>
        /// <value> A value indicating whether [create TX coded value].</value>
        private bool CreateTxCodedValue
        {
            get
            {
                // The coded TX value is created when value variables are wanted and the physical
                // value cannot replace it. That is the case when there is no conversion in COM,
                // when physical values are not wanted, or when the coding allows no physical
                // value.
                return GenerateValueVariables && (!this.dataTypeConversionInCom || !this.GeneratePhysicalValueIfPossible || !this.isPhysicalValueCreationPossible);
            }
        }

        /// <summary>
        /// Create the physical variant of the tx value
        /// </summary>
        /// <value> A value indicating whether [create TX physical value].</value>
        private bool CreateTxPhysicalValue
        {
            get
            {
                // A physical TX value needs the setting, a usable physical type and value
                // variables. With conversion in COM it appears only when no coded value is made,
                // so exactly one of the two exists. Without conversion in COM both can exist, and
                // the physical one is then scaled from the coded value. For example, conversion
                // on, setting on and physical possible give physical only. Conversion off with the
                // same settings gives both.
                return this.GeneratePhysicalValueIfPossible && this.isPhysicalValueCreationPossible && this.GenerateValueVariables && (!this.dataTypeConversionInCom || !this.CreateTxCodedValue);
            }
        }

        /// <summary>
        /// Create the coded variant of the Rx value
        /// </summary>
        /// <value> A value indicating whether [create RX coded value].</value>
        private bool CreateRxCodedValue
        {
            get
            {
                return GenerateValueVariables;
            }
        }

        /// <summary>
        /// Create the physical variant of the RX value
        /// </summary>
        /// <value> A value indicating whether [create RX physical value].</value>
        private bool CreateRxPhysicalValue
        {
            get
            {
                return this.GenerateValueVariables && this.GeneratePhysicalValueIfPossible && this.isPhysicalValueCreationPossible;
            }
        }

        /// <summary> Gets a value indicating whether [generate validity variables].</summary>
        ///
        /// <value>
        ///   <c>true</c> if [generate validity variables]; otherwise, <c>false</c> .
        /// </value>
        private bool GenerateValidityVariables
        {
            get
            {
                return this.sigInstanceHandler.CreateValidityPort;
            }
        }

        /// <summary> Gets a value indicating whether [generate value variables].</summary>
        ///
        /// <value>
        ///   <c>true</c> if [generate value variables]; otherwise, <c>false</c> .
        /// </value>
        private bool GenerateValueVariables
        {
            get
            {
                return this.sigInstanceHandler.CreateValueVariables;
            }
        }

        /// <summary>
        /// Gets a value indicating whether [generate physical value if possible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [generate physical value if possible]; otherwise, <c>false</c> .
        /// </value>
        private bool GeneratePhysicalValueIfPossible
        {
            get
            {
                return this.generatePhysicalValueIfPossible;
            }
        }

        /// <summary>
        /// Gets the hil signal instance.
        /// </summary>
        /// <value>The hil signal instance.</value>
        private IObjectBase HilSignalInstance
        {
            get { return this.sigInstanceHandler.HilSignalInstance; }
        }

        /// <summary>
        /// Gets the type of the tx data.
        /// </summary>
        /// <value>The type of the tx data.</value>
        private EDataTypes TxValueDataType
        {
            get
            {
                // The TX value type must follow the same rule as CreateTxPhysicalValue under
                // conversion in COM. The manipulation data fields use this type, so the C field
                // and the TRC variable that points at it share one type.
                var txDataType = this.codedDataType;
                if (this.dataTypeConversionInCom && this.GeneratePhysicalValueIfPossible && this.isPhysicalValueCreationPossible)
                {
                    txDataType = this.physicalDataType;
                }

                return txDataType;
            }
        }

        /// <summary>
        /// Gets the sending ECU.
        /// </summary>
        /// <value>The sending ECU.</value>
        private IObjectBase SendingEcu
        {
            get
            {
                return this.sigInstanceHandler.SendingEcu;
            }
        }

        /// <summary>
        /// Gets the ECU signal.
        /// </summary>
        /// <param name="hilSignalInstance">The hil signal instance.</param>
        /// <param name="bdasAccessors">The <see cref="BDASAccessors"/> object, which holds all once accessed
        /// BDAS accessors.</param>
        /// <returns>The ECU signal.</returns>
        private static IObjectBase GetEcuSignal(IObjectBase hilSignalInstance, BDASAccessors bdasAccessors)
        {
            IObjectBase busCfgSignal = bdasAccessors.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgSignal.Children(hilSignalInstance).First();
            return bdasAccessors.BusCfgSignalIfc.Relations.ECUSignalRef.Children(busCfgSignal).First();
        }

        /// <summary>
        /// Gets the unit.
        /// </summary>
        /// <returns>The unit.</returns>
        private string GetUnit()
        {
            return this.bdasAcc.KMatrixCodingIfc.Data.UnitDisplayName.GetValue(ecuCoding);
        }

        /// <summary>
        /// Gets a value indicating whether [generate AC variables].
        /// </summary>
        /// <returns>The value.</returns>
        private bool GetGenerateACVariables()
        {
            bool generateACVariables = false;
            // Only the first out port is read, because of the break. A missing out port or an
            // unset flag gives false. A receiving instance without out ports therefore never gets
            // alive counter variables.
            foreach (IObjectBase outPort in this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort.Children(this.HilSignalInstance))
            {
                bool? genAliveCounter = this.bdasAcc.BusCfgOutPortIfc.Data.GenerateTRCSignalAliveCounterVariables.GetValue(outPort);
                generateACVariables = genAliveCounter.HasValue ? genAliveCounter.GetValueOrDefault() : false;
                break;
            }

            return generateACVariables;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is physical value creation possible.
        /// </summary>
        /// <returns> The value.</returns>
        private bool GetIsPhysicalValueCreationPossible()
        {
            // .Value throws when the coding does not state whether a physical type is usable.
            return this.bdasAcc.KMatrixCodingIfc.Data.IsPhysicalDataTypeUsable.GetValue(ecuCoding).Value;
        }

        /// <summary>
        /// Gets the ECU network signals coding.
        /// </summary>
        /// <returns>The coding.</returns>
        private IObjectBase GetEcuCoding()
        {
            // The first coding of the ECU signal is used. First throws when there is none.
            return this.bdasAcc.KMatrixSignalIfc.Relations.IsParentOfKMatrixCoding.Children(this.ecuNetworkSignal).First();
        }

        /// <summary>
        /// Gets the type of the physical data.
        /// </summary>
        /// <returns>The physical data type.</returns>
        /// <exception cref="ArgumentException">A physical data type does not exist.</exception>
        private EDataTypes GetPhysicalDataType()
        {
            EDataTypes? physType = this.bdasAcc.KMatrixCodingIfc.Data.PhysicalDataType.GetValue(ecuCoding);
            if (!physType.HasValue)
            {
                throw new ArgumentException("A physical data type doesn't exist.");
            }

            return physType.Value;
        }

        /// <summary>
        /// Gets the type of the coded data.
        /// </summary>
        /// <returns>The coded data type.</returns>
        private EDataTypes GetCodedDataType()
        {
            // .Value throws when the coding has no coded data type. Every structure needs this
            // type.
            return this.bdasAcc.KMatrixCodingIfc.Data.CodedDataType.GetValue(ecuCoding).Value;
        }

        /// <summary>
        /// Creates the external parameters.
        /// </summary>
        private void CreateExternalParameters()
        {
            this.AddExternalParameter(new ExternalParameter("pduRef", GetPDURef()));
            this.AddExternalParameter(new ExternalParameter("subPDURefs", GetSubPDURefs()));
            this.AddExternalParameter(new ExternalParameter("hilSignalInstance", this.HilSignalInstance));
            this.AddExternalParameter(new ExternalParameter("ecuCodingRef", GetEcuCodingRef()));
            this.AddExternalParameter(new ExternalParameter("acStartValue", this.GetACStartValue()));
            this.AddExternalParameter(new ExternalParameter("acStopValue", this.GetACStopValue()));
            this.AddExternalParameter(new ExternalParameter("acIncrement", this.GetACIncrement()));
            this.AddExternalParameter(new ExternalParameter("isSended", this.configType == EConfigType.Sending));
        }

        /// <summary>
        /// Gets the ECU coding reference.
        /// </summary>
        /// <returns>The coding reference.</returns>
        private string GetEcuCodingRef()
        {
            IObjectBase ecuSignalInstance = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.ECUSignalInstanceRef.Children(this.HilSignalInstance).First();
            IObjectBase kMatrixSignal = this.bdasAcc.KMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixSignal.Children(ecuSignalInstance).First();
            IObjectBase kMatrixCoding = this.bdasAcc.KMatrixSignalIfc.Relations.IsParentOfKMatrixCoding.Children(kMatrixSignal).First();
            return this.bdasAcc.KMatrixIdAccessor.GetValue(kMatrixCoding);
        }

        /// <summary>
        /// Gets the ac increment.
        /// </summary>
        /// <returns>The increment.</returns>
        private int? GetACIncrement()
        {
            // Only the first out port counts. Without an out port the result is null.
            foreach (IObjectBase outPort in this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort.Children(this.HilSignalInstance))
            {
                return Helper.ConvertTo<int?>(this.bdasAcc.BusCfgOutPortIfc.Data.AliveCounterIncrement.GetValue(outPort));
            }

            return null;
        }

        /// <summary>
        /// Gets the ac stop value.
        /// </summary>
        /// <returns>The value.</returns>
        private int? GetACStopValue()
        {
            // Only the first out port counts. Without an out port the result is null.
            foreach (IObjectBase outPort in this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort.Children(this.HilSignalInstance))
            {
                return Helper.ConvertTo<int?>(this.bdasAcc.BusCfgOutPortIfc.Data.AliveCounterStop.GetValue(outPort));
            }

            return null;
        }

        /// <summary>
        /// Gets the ac start value.
        /// </summary>
        /// <returns>The value.</returns>
        private int? GetACStartValue()
        {
            // Only the first out port counts. Without an out port the result is null.
            // CreateACValueVariable also uses this as the initial value.
            foreach (IObjectBase outPort in this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgOutPort.Children(this.HilSignalInstance))
            {
                return Helper.ConvertTo<int?>(this.bdasAcc.BusCfgOutPortIfc.Data.AliveCounterStart.GetValue(outPort));
            }

            return null;
        }

        /// <summary>
        /// Gets the PDU reference.
        /// </summary>
        /// <returns>The pdu ref.</returns>
        private string GetPDURef()
        {
            string ret;
            IObjectBase ecuSignalInstance = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.ECUSignalInstanceRef.Children(this.HilSignalInstance).First();
            IEnumerable<IObjectBase> kMatrixSubFrames = this.bdasAcc.KMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixSubFrame.Children(ecuSignalInstance);
            IEnumerable<IObjectBase> kMatrixFrames = this.bdasAcc.KMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixFrame.Children(ecuSignalInstance);
            // A sub-frame (PDU) is preferred over the frame. First throws when the signal instance
            // has neither.
            if (kMatrixSubFrames.Count() > 0)
            {
                IObjectBase element = kMatrixSubFrames.First();
                ret = this.bdasAcc.KMatrixSubFrameIfc.Data.FibexId.GetValue(element);
            }
            else
            {
                IObjectBase frame = kMatrixFrames.First();
                ret = this.bdasAcc.KMatrixFrameIfc.Data.FibexId.GetValue(frame);
            }

            return ret;
        }

        /// <summary>
        /// Gets the sub PDU references.
        /// </summary>
        /// <returns> The ids of the sub pdus as array.</returns>
        private string[] GetSubPDURefs()
        {
            var ret = new List<string>();

            // Get the BusCfgFrame node, who owns the current hil signal instance
            IObjectBase busCfgFrame = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.IsChildOfBusCfgFrame.Children(this.HilSignalInstance).First();

            // ...go through all signal instances...
            foreach (IObjectBase busCfgSignalInstance in this.bdasAcc.BusCfgFrameIfc.Relations.IsParentOfBusCfgSignalInstance.Children(busCfgFrame))
            {
                // If the busCfgFrame belongs to the same Ecu as the HilSignalInstance and is connected with a task...
                if (this.bdasAcc.KMatrixShortNameAccessor.GetValue(GetEcuSignal(busCfgSignalInstance, bdasAcc)).Equals(this.bdasAcc.KMatrixShortNameAccessor.GetValue(this.ecuNetworkSignal)) && Helper.IsHilSignalInstanceConfiguredForTRC(busCfgSignalInstance, this.configType, this.dataTypeConversionInCom, this.isPDUbased))
                {
                    // ... Get the KMatrix element (KMatrixSubFrame or KMatrixFrame) and then the id...
                    IObjectBase ecuSignalInstance = this.bdasAcc.BusCfgSignalInstanceIfc.Relations.ECUSignalInstanceRef.Children(busCfgSignalInstance).First();
                    IEnumerable<IObjectBase> kMatrixSubFrames = this.bdasAcc.KMatrixSignalInstanceIfc.Relations.IsChildOfKMatrixSubFrame.Children(ecuSignalInstance);

                    // Take only SubPDURefs...
                    if (kMatrixSubFrames.Count() > 0)
                    {
                        IObjectBase element = kMatrixSubFrames.First();
                        string id = this.bdasAcc.KMatrixSubFrameIfc.Data.FibexId.GetValue(element);
                        // Several signals can share a sub-PDU, so each ID is kept once, in the
                        // order first seen. An empty array means no matching sub-PDU was found.
                        if (!ret.Contains(id))
                        {
                            ret.Add(id);
                        }
                    }
                }
            }

            return ret.ToArray();
        }
    }
}
