// Stand-in of the host: the exception by which a generator reports that its files are not
// completely written.
namespace torneTec.FlexRayMM.AbstractGenerator
{
    using System;

    public class IncompletedCodeGenerationException : Exception
    {
        public IncompletedCodeGenerationException(Exception innerException)
            : base("Code generation is incomplete: " + innerException.Message, innerException)
        {
        }
    }
}
