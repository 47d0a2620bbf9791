// Stand-in of the host: the plain implementation of one generator setting.
namespace torneTec.FlexRayMM.AbstractGenerator
{
    using System;
    using torneTec.FlexRayMM.AbstractGenerator.Interfaces;
    using torneTec.FlexRayMM.MessageManager.Interfaces;

    /// <summary>
    /// A setting with a fixed type. The stand-in has no settings editor, so the editable flag and
    /// the message callback are accepted but not used.
    /// </summary>
    public class GeneratorParameter : IGeneratorParameter
    {
        private readonly string id;
        private readonly Type type;
        private object value;

        public GeneratorParameter(string id, Type type, object value, bool editable, SendMessage sendMessage)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            this.id = id;
            this.type = type;
            this.Value = value;
        }

        public string Id
        {
            get { return this.id; }
        }

        public Type Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// A value that is not of the parameter's type is refused; null is allowed only for
        /// reference types.
        /// </summary>
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                bool fits = value == null
                    ? !this.type.IsValueType || Nullable.GetUnderlyingType(this.type) != null
                    : this.type.IsInstanceOfType(value);
                if (!fits)
                {
                    throw new ArgumentException(string.Format("Parameter '{0}' takes values of type {1}.", this.id, this.type), "value");
                }
                this.value = value;
            }
        }
    }
}
