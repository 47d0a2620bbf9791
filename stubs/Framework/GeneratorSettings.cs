// Stand-in of the host: the base class of a generator's settings, with the four settings every
// generator has and the serialization of them.
namespace torneTec.FlexRayMM.AbstractGenerator
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;
    using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;

    /// <summary>
    /// Holds the settings of a generator, keyed by parameter id. Derived classes add their own
    /// parameters to m_GeneratorParametersCollection.
    /// </summary>
    [Serializable]
    public class GeneratorSettings : ISerializable
    {
        protected IGeneratorParameter m_Id;
        protected IGeneratorParameter m_Version;
        protected IGeneratorParameter m_RelativePath;
        protected IGeneratorParameter m_AbsolutePath;
        protected SendMessage m_SendMessage;
        protected IDictionary<string, IGeneratorParameter> m_GeneratorParametersCollection;

        public GeneratorSettings(SendMessage sendMessage)
        {
            this.m_SendMessage = sendMessage;
            this.m_GeneratorParametersCollection = new Dictionary<string, IGeneratorParameter>();
            this.m_Id = this.AddBaseParameter("Id", false);
            this.m_Version = this.AddBaseParameter("Version", false);
            this.m_RelativePath = this.AddBaseParameter("RelativePath", true);
            this.m_AbsolutePath = this.AddBaseParameter("AbsolutePath", true);
        }

        /// <summary>
        /// Restores the four base values. A stream carries no message callback, so m_SendMessage
        /// stays null.
        /// </summary>
        public GeneratorSettings(SerializationInfo info, StreamingContext context)
            : this((SendMessage)null)
        {
            this.m_Id.Value = info.GetString("Id");
            this.m_Version.Value = info.GetString("Version");
            this.m_RelativePath.Value = info.GetString("RelativePath");
            this.m_AbsolutePath.Value = info.GetString("AbsolutePath");
        }

        /// <summary>
        /// A read-only view of all parameters, keyed by id; a parameter's value can still be set.
        /// </summary>
        public IDictionary<string, IGeneratorParameter> Parameters
        {
            get { return new ReadOnlyDictionary<string, IGeneratorParameter>(this.m_GeneratorParametersCollection); }
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Id", (string)this.m_Id.Value);
            info.AddValue("Version", (string)this.m_Version.Value);
            info.AddValue("RelativePath", (string)this.m_RelativePath.Value);
            info.AddValue("AbsolutePath", (string)this.m_AbsolutePath.Value);
        }

        private IGeneratorParameter AddBaseParameter(string id, bool editable)
        {
            IGeneratorParameter parameter = new GeneratorParameter(id, typeof(string), string.Empty, editable, this.m_SendMessage);
            this.m_GeneratorParametersCollection.Add(id, parameter);
            return parameter;
        }
    }
}
