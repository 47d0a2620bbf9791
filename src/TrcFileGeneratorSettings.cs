namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using torneTec.FlexRayMM.AbstractGenerator;
    using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;

    /// <summary>
    /// Stored by serialization, so the names passed to AddValue and Get* must stay the same across
    /// releases.
    /// </summary>
    [Serializable]
    internal class TrcFileGeneratorSettings : GeneratorSettings
    {
        #region Fields (5) 

        /// <summary>
        /// Defines if the generator should generate reading data or not.
        /// </summary>
        protected IGeneratorParameter m_IncludeReceivingData;

        /// <summary>
        /// Defines if the generator should use physical data type or not.
        /// </summary>
        protected IGeneratorParameter m_UsePhysicalDataType;

        /// <summary>
        /// Defines if the generator should generate sending data or not.
        /// </summary>
        protected IGeneratorParameter m_IncludeSendingData;

        /// <summary>
        /// Defines if the generator should generate a data type suffix or not.
        /// </summary>
        protected IGeneratorParameter m_GenerateDataTypeSuffix;

        /// <summary>
        /// Defines the algorithm names.
        /// </summary>
        protected IGeneratorParameter m_CrcAlgorithms;

        #endregion Fields 

        #region Constructors (2) 

        /// <summary>
        /// Initializes a new instance of the <see cref="TrcFileGeneratorSettings"/> class.
        /// </summary>
        /// <param name="sendMessage">The message callback.</param>
        /// <param name="id">The id.</param>
        /// <param name="version">The version.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <param name="absolutePath">The absolute path.</param>
        /// <param name="includeReceivingData">Whether to include receiving data.</param>
        /// <param name="usePhysicalDataType">Whether to use the physical data type.</param>
        /// <param name="includeSendingData">Whether to include sending data.</param>
        /// <param name="generateDataTypeSuffix">Whether to generate a data type suffix.</param>
        /// <param name="algorithms">The algorithms to use.</param>
        public TrcFileGeneratorSettings(SendMessage sendMessage, string id, string version, string relativePath, string absolutePath, 
            bool includeReceivingData, bool usePhysicalDataType, bool includeSendingData, bool generateDataTypeSuffix,
            IDictionary<int, string> algorithms)
            : base(sendMessage)
        {
            this.m_Id.Value = id;
            this.m_Version.Value = version;
            this.m_RelativePath.Value = relativePath;
            this.m_AbsolutePath.Value = absolutePath;
            this.m_IncludeReceivingData = this.CreateParameter("IncludeReceivingData", includeReceivingData);
            this.m_IncludeSendingData = this.CreateParameter("IncludeSendingData", includeSendingData);
            this.m_UsePhysicalDataType = this.CreateParameter("UsePhysicalDataType", usePhysicalDataType);
            this.m_GenerateDataTypeSuffix = this.CreateParameter("GenerateDataTypeSuffix", generateDataTypeSuffix);
            this.m_CrcAlgorithms = this.CreateParameter("CrcAlgorithms", algorithms);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TrcFileGeneratorSettings"/> class.
        /// </summary>
        /// <param name="info">The serialization info.</param>
        /// <param name="context">The streaming context.</param>
        public TrcFileGeneratorSettings(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

            // UsePhysicalDataType has no fallback, so a stream without it throws.
            this.m_UsePhysicalDataType = this.CreateParameter("UsePhysicalDataType", info.GetBoolean("UsePhysicalDataType"));

            // Streams that lack "IncludeReceivingData" are read from the name
            // "IncludeReceivingSignals" instead.
            try
            {
                this.m_IncludeReceivingData = this.CreateParameter("IncludeReceivingData", info.GetBoolean("IncludeReceivingData"));
            }
            catch (SerializationException)
            {
                this.m_IncludeReceivingData = this.CreateParameter("IncludeReceivingData", info.GetBoolean("IncludeReceivingSignals"));
            }

            // Missing entries fall back to defaults: sending data off, data type suffix on.
            this.SetParameterFromSerializationInfo(info, "IncludeSendingData", ref this.m_IncludeSendingData, false);
            this.SetParameterFromSerializationInfo(info, "GenerateDataTypeSuffix", ref this.m_GenerateDataTypeSuffix, true);
            // CRC algorithms are not restored from the stream and always start empty after
            // deserialization.
            this.m_CrcAlgorithms = this.CreateParameter("CrcAlgorithms", new Dictionary<int, string>());
        }

        /// <summary>
        /// Reads a boolean by name and uses the default only when the entry is missing or cannot be
        /// read.
        /// </summary>
        private void SetParameterFromSerializationInfo(SerializationInfo info, string parameterName, ref IGeneratorParameter parameterToSet, bool defaultValue)
        {
            try
            {
                parameterToSet = this.CreateParameter(parameterName, info.GetBoolean(parameterName));
            }
            catch (SerializationException)
            {
                parameterToSet = this.CreateParameter(parameterName, defaultValue);
            }
        }

        #endregion Constructors 

        #region Methods (2) 

        // Private Methods (1) 

        /// <summary>
        /// Creates a IGeneratorParameter.
        /// </summary>
        private IGeneratorParameter CreateParameter(string name, object value)
        {
            // Null is rejected because the parameter type is taken from the value itself.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            IGeneratorParameter parameter = new GeneratorParameter(name, value.GetType(), value, true, this.m_SendMessage);
            // Each name may be added only once, since the collection is keyed by the parameter id.
            this.m_GeneratorParametersCollection.Add(parameter.Id, parameter);
            return parameter;
        }

        // Public methods (1)

        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        override public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base part is written first, and the property names must match the names read in
            // the deserializing constructor.
            base.GetObjectData(info, context);
            info.AddValue("IncludeReceivingData", this.IncludeReceivingData);
            info.AddValue("IncludeSendingData", this.IncludeSendingData);
            info.AddValue("UsePhysicalDataType", this.UsePhysicalDataType);
            info.AddValue("GenerateDataTypeSuffix", this.GenerateDataTypeSuffix);
        }

        #endregion Methods 

        #region Properties (7) 

        /// <summary>
        /// Defines if the generator should include receiving data or not.
        /// </summary>
        internal bool IncludeReceivingData
        {
            get { return (bool)this.m_IncludeReceivingData.Value; }
        }

        /// <summary>
        /// Defines if the generator should include sending data or not.
        /// </summary>
        internal bool IncludeSendingData
        {
            get { return (bool)this.m_IncludeSendingData.Value; }
        }

        /// <summary>
        /// Gets this value of the relative path
        /// </summary>
        internal string RelativePath
        {
            get { return (string)this.m_RelativePath.Value; }
        }

        /// <summary>
        /// Gets this value of the absolute path
        /// </summary>
        internal string AbsolutePath
        {
            get { return (string)this.m_AbsolutePath.Value;}
        }

        /// <summary>
        /// Defines if the generator should use physical data type or not.
        /// </summary>
        internal bool UsePhysicalDataType
        {
            get { return (bool)this.m_UsePhysicalDataType.Value; }
        }

        /// <summary>
        /// Gets a value indicating whether data type suffix should be generated or not.
        /// </summary>
        internal bool GenerateDataTypeSuffix
        {
            get { return (bool)this.m_GenerateDataTypeSuffix.Value; }
        }

        /// <summary>
        /// Gets the algorithm names for CRCs.
        /// </summary>
        internal IDictionary<int, string> CrcAlgorithms
        {
            get
            {
                // Any value that is not an int-to-string dictionary gives a new empty dictionary,
                // so callers never receive null.
                var algorithms = this.m_CrcAlgorithms.Value as IDictionary<int, string>;
                if (algorithms != null)
                {
                    return algorithms;
                }
                else
                {
                    return new Dictionary<int, string>();
                }
            }
        }

        #endregion Properties 
    }
}
