/*
 * Immutable id/value pair for IExternalParameter; Type is not stored but read from the value on
 * each call.
 */
using System;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class ExternalParameter : IExternalParameter
    {
        private readonly string id;
        private readonly object value;

        public ExternalParameter(string id, object value)
        {
            this.id = id;
            this.value = value;
        }

        public string Id
        {
            get
            {
                return this.id;
            }
        }

        public Type Type 
        {
            get
            {
                // Runtime type of the stored object, so a boxed int gives System.Int32; a null
                // value makes this throw NullReferenceException.
                return this.value.GetType();
            }
        }

        public object Value
        {
            get
            {
                return this.value;
            }
        }
    }
}
