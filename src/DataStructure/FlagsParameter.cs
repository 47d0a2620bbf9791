/*
 * Builds the trc "flags" parameter from an ETrcFlag combination; Value names each set flag, in
 * enum declaration order, joined by " | ".
 */
using System;
using System.Text;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class FlagsParameter : ITrcParameter
    {
        private readonly ETrcFlag flags;

        public FlagsParameter(ETrcFlag flags)
        {
            // NONE alone is rejected, so a flags parameter always carries at least one bit.
            if (flags == ETrcFlag.NONE)
            {
                throw new ArgumentOutOfRangeException("flags");
            }

            this.flags = flags;
        }

        public string Name
        {
            get
            {
                return "flags";
            }
        }

        public string Value
        {
            get
            {
                var builder = new StringBuilder();
                // NONE is skipped because (x & 0) == 0 would always match; any composite enum
                // member whose bits are all set is listed as well. READONLY alone gives
                // "READONLY".
                foreach (ETrcFlag curFlag in Enum.GetValues(this.flags.GetType()))
                {
                    if (curFlag != ETrcFlag.NONE && (this.flags & curFlag) == curFlag)
                    {
                        if (builder.Length != 0)
                        {
                            builder.Append(" | ");
                        }

                        builder.Append(Enum.GetName(this.flags.GetType(), curFlag));
                    }
                }

                return builder.ToString();
            }
        }
    }
}
