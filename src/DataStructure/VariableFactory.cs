/*
 * Static helpers that create Variables for the trc generator. They append the configuration-id
 * postfix to the name, set the alias when it is non-empty, flag types with Dimension 1 as
 * READONLY, and for PDU-based files give the variable a zero initial value. The overloads taking
 * EVariableType convert it with GetTrcVariableType and forward. The overloads taking
 * valuePropertyValue call the basic overload, then replace that zero value.
 */
using System;
using System.Globalization;
using System.Text;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class VariableFactory
    {
        internal static Variable CreateVariable(string name, TrcVariableType type, ITrcElement parent, ETrcElementType trcElementType, GeneratorParameters generatorParameters, string alias, bool isPDUbased)
        {
            var configPostfixedName = BuildVariableName(name, generatorParameters.ConfigIdAsVariablePostfix);
            var newVariable = new Variable(configPostfixedName, type, parent, trcElementType);
            if (!string.IsNullOrEmpty(alias))
            {
                newVariable.SetAlias(alias);
            }

            // Only types whose Dimension is exactly 1 get the READONLY flag.
            if (type.Dimension == 1)
            {
                newVariable.SetFlags(ETrcFlag.READONLY);
            }

            if (isPDUbased)
            {
                // Dimension 3 gives "[ 0, 0, 0 ]"; Dimension 1 or less keeps plain "0".
                newVariable.SetValue(GetStringRepresentationOfArray(type, "0"));
            }

            return newVariable;
        }

        internal static Variable CreateVariable(string name, TrcVariableType type, ITrcElement parent, ETrcElementType trcElementType, GeneratorParameters generatorParameters, string alias, bool isPDUbased, string valuePropertyValue)
        {
            var newVariable = VariableFactory.CreateVariable(name, type, parent, trcElementType, generatorParameters, alias, isPDUbased);
            // The zero default stays when the value text is null or empty; array types have the
            // text split into a byte list, and scalars keep it as given.
            if (isPDUbased && !string.IsNullOrEmpty(valuePropertyValue))
            {
                if (type.Dimension > 1)
                {
                    valuePropertyValue = GetStringRepresentationOfArray(type, valuePropertyValue);
                }

                newVariable.SetValue(valuePropertyValue);
            }
            return newVariable;
        }

        internal static Variable CreateVariable(string name, EVariableType baseType, ITrcElement parent, ETrcElementType trcElementType, GeneratorParameters generatorParameters, string alias, bool isPDUBased)
        {
            var type = TrcVariableType.GetTrcVariableType(baseType);
            return VariableFactory.CreateVariable(name, type, parent, trcElementType, generatorParameters, alias, isPDUBased);
        }

        internal static Variable CreateVariable(string name, EVariableType baseType, ITrcElement parent, ETrcElementType trcElementType, GeneratorParameters generatorParameters, string alias, bool isPDUBased, string valuePropertyValue)
        {
            var type = TrcVariableType.GetTrcVariableType(baseType);
            return VariableFactory.CreateVariable(name, type, parent, trcElementType, generatorParameters, alias, isPDUBased, valuePropertyValue);
        }

        /// <summary>
        /// The postfix goes in front of the first '[': "sig[4]" with "_C1" gives "sig_C1[4]", and
        /// "sig" gives "sig_C1".
        /// </summary>
        private static string BuildVariableName(string name, string configPostfix)
        {
            if (name.Contains("["))
            {
                //insert config id postfix  behind the variables name
                int startLoc = name.IndexOf("[");
                name = name.Insert(startLoc, configPostfix);
            }
            else
            {
                //insert config id postfix behind the variables name
                name = name + configPostfix;
            }

            return name;
        }

        /// <summary>
        /// Splits an integer into Dimension bytes, lowest byte first: "258" with Dimension 3 gives
        /// "[ 2, 1, 0 ]", and "-2" gives "[ 254, 255, 255 ]". Parse throws on text that is not an
        /// integer or is out of range.
        /// </summary>
        private static string GetStringRepresentationOfArray(TrcVariableType type, string valuePropertyValue)
        {
            if (type.Dimension <= 1)
            {
                return valuePropertyValue;
            }

            byte[] valueArray = new byte[type.Dimension];
            // A leading '-' selects the signed parse, so bytes past the value's width take the
            // sign, 255, rather than 0.
            if (valuePropertyValue.StartsWith("-"))
            {
                //value is a signed integer value
                var signedValue = Int64.Parse(valuePropertyValue, NumberStyles.Integer);

                for (int i = 0; i < type.Dimension; i++)
                {
                    // C# masks the shift count of a 64-bit value to 6 bits, so bytes past the
                    // eighth shift by 63 and take the sign.
                    valueArray[i] = (byte)(signedValue >> Math.Min(i * 8, 63));
                }
            }
            else
            {
                //value is an unsigned integer value
                var unsignedValue = UInt64.Parse(valuePropertyValue, NumberStyles.Integer);

                for (int i = 0; i < type.Dimension; i++)
                {
                    // Bytes past the eighth are set to 0 explicitly, because a ulong shift by 64
                    // or more would be masked and repeat the low bytes.
                    valueArray[i] = (byte)(i < 8 ? unsignedValue >> i * 8 : 0);
                }
            }

            // The output format is "[ a, b, c ]", with a space inside each bracket.
            var returnValue = new StringBuilder("[ ");
            for (int i = 0; i < valueArray.Length; i++)
            {
                returnValue.Append(valueArray[i]);
                if (i != valueArray.Length - 1)
                {
                    returnValue.Append(", ");
                }
            }

            returnValue.Append(" ]");
            return returnValue.ToString();
        }
    }
}
