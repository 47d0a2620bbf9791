/*
 * Describes TRC variable types and field sizes. BitMaskParameter shows a mask as a hex TRC
 * parameter. TrcVariableType builds either a base type name or an array typedef and records each
 * distinct name in a static registry. FieldDefinition derives memory and access bit sizes from a
 * type. The registry and the config-id postfix are static and shared, Clear resets both, and the
 * postfix must be set before array types are created, because names are fixed when a type is
 * constructed.
 */
using System;
using System.Globalization;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System.Collections.Generic;

    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

    internal class BitMaskParameter : ITrcParameter
    {
        private readonly ulong bitmask;

        public BitMaskParameter(ulong bitmask)
        {
            this.bitmask = bitmask;
        }

        public string Name
        {
            get
            {
                return "bitmask";
            }
        }

        public string Value
        {
            get
            {
                // Uppercase hex with no padding, so a mask of 255 becomes "0xFF".
                return "0x" + this.bitmask.ToString("X", CultureInfo.InvariantCulture.NumberFormat);
            }
        }
    }

    internal class TrcVariableType
    {
        private readonly EVariableType baseType;

        private readonly uint dimension;

        private readonly string definitionCode;

        private readonly string name;

        private readonly bool isPointer;

        /// <summary>
        /// Registry keyed by the type name without its pointer suffix. The first instance stored
        /// for a name is kept. A pointer and a non-pointer of the same type share a key, so only
        /// whichever came first is stored.
        /// </summary>
        private static readonly IDictionary<string, TrcVariableType> trcVariableTypes =
            new Dictionary<string, TrcVariableType>();

        /// <summary>
        /// Appended to array type names so they carry the configuration id. Scalar names never get
        /// it.
        /// </summary>
        private static string configIdPostfix = string.Empty;

        private TrcVariableType(EVariableType baseType, uint dimension, bool isPointer)
        {
            // A dimension of 0 is treated as 1, which makes the type a scalar with no typedef.
            if (dimension == 0)
                dimension = 1;

            this.baseType = baseType;
            this.dimension = dimension;
            this.isPointer = isPointer;

            if (dimension > 1)
            {
                // The name is "FRCP_TFG_ArrayDT" plus the base type's enum number plus 1, then
                // "_", the dimension and the postfix. The typedef puts the new name first, then
                // the base type name with the size in brackets, such as typedef <name> uint(16)[4]
                // for a U16 array of 4.
                this.name = string.Format("FRCP_TFG_ArrayDT{0:d}_{1:d}{2}", ((int) (baseType + 1)), dimension,
                    configIdPostfix);
                this.definitionCode = string.Format("typedef {0} {1}[{2:d}]", this.name, GetBaseTypeName(baseType),
                    dimension);
            }
            else
            {
                this.name = GetBaseTypeName(baseType);
                this.definitionCode = null;
            }
        }

        internal string Name
        {
            get
            {
                // A pointer type appends "*" to the stored name, for example "int(32)*". The
                // registry key is the name without it.
                return this.name + (this.isPointer ? "*" : "");
            }
        }

        internal string DefinitionCode
        {
            get
            {
                return this.definitionCode;
            }
        }

        internal EVariableType BaseType
        {
            get
            {
                return this.baseType;
            }
        }

        internal uint Dimension
        {
            get
            {
                return this.dimension;
            }
        }

        internal bool IsPointer
        {
            get
            {
                return this.isPointer;
            }
        }

        /// <summary>
        /// Always returns a new instance and registers it only if its name is not yet known. The
        /// returned object may therefore differ from the registered one, even though their names
        /// match.
        /// </summary>
        internal static TrcVariableType GetTrcVariableType(EVariableType type, uint dimension, bool isPointer)
        {
            var trcVariableType = new TrcVariableType(type, dimension, isPointer);

            if (!trcVariableTypes.ContainsKey(trcVariableType.name))
            {
                trcVariableTypes.Add(trcVariableType.name, trcVariableType);
            }

            return trcVariableType;
        }

        internal static TrcVariableType GetTrcVariableType(EVariableType type, uint dimension)
        {
            return GetTrcVariableType(type, dimension, false);
        }

        internal static TrcVariableType GetTrcVariableType(EVariableType type, bool isPointer)
        {
            return GetTrcVariableType(type, 1, isPointer);
        }

        internal static TrcVariableType GetTrcVariableType(EVariableType type)
        {
            return GetTrcVariableType(type, 1);
        }

        /// <summary>
        /// Empties the registry and resets the postfix, so later array names carry no config id
        /// until ConfigIdAsPostfix is set again.
        /// </summary>
        internal static void Clear()
        {
            trcVariableTypes.Clear();
            configIdPostfix = string.Empty;
        }

        /// <summary>
        /// Live view of the registered types, one per distinct name. Registry changes made later
        /// show through it.
        /// </summary>
        internal static ICollection<TrcVariableType> TrcVariableTypes
        {
            get { return trcVariableTypes.Values; }
        }

        /// <summary>
        /// Null is stored as an empty string, so names never contain a null postfix.
        /// </summary>
        internal static string ConfigIdAsPostfix { set { configIdPostfix = value ?? string.Empty; } }

        /// <summary>
        /// Maps each base type to its TRC spelling. Any other enum value throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private static string GetBaseTypeName(EVariableType type)
        {
            switch (type)
            {
                case EVariableType.Single:
                    return "flt(32, IEEE)";
                case EVariableType.Double:
                    return "flt(64, IEEE)";
                case EVariableType.S8:
                    return "int(8)";
                case EVariableType.S16:
                    return "int(16)";
                case EVariableType.S32:
                    return "int(32)";
                case EVariableType.S64:
                    return "int(64)";
                case EVariableType.U8:
                    return "uint(8)";
                case EVariableType.U16:
                    return "uint(16)";
                case EVariableType.U32:
                    return "uint(32)";
                case EVariableType.U64:
                    return "uint(64)";
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }

    /// <summary>
    /// Pairs a field name with two bit sizes: the whole field's memory size and the size of one
    /// element access.
    /// </summary>
    internal class FieldDefinition
    {
        private readonly int memorySize;

        private readonly string name;

        private readonly int accessSize;

        public FieldDefinition(TrcVariableType type, string name)
        {
            this.memorySize = GetMemorySize(type);
            this.name = name;
            this.accessSize = GetAccessSize(type);
        }

        /// <summary>
        /// For a raw field given in bits, the access size equals the whole memory size.
        /// </summary>
        public FieldDefinition(int memorySize, string name)
        {
            this.memorySize = memorySize;
            this.name = name;
            this.accessSize = memorySize;
        }

        public int MemorySize
        {
            get
            {
                return this.memorySize;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public int AccessSize
        {
            get
            {
                return this.accessSize;
            }
        }

        /// <summary>
        /// Element width times dimension, so U16 with dimension 4 gives 64 bits. The pointer flag
        /// is not taken into account.
        /// </summary>
        private static int GetMemorySize(TrcVariableType type)
        {
            switch (type.BaseType)
            {
                case EVariableType.S8:
                case EVariableType.U8:
                    return 8*(int) type.Dimension;
                case EVariableType.S16:
                case EVariableType.U16:
                    return 16*(int) type.Dimension;
                case EVariableType.S32:
                case EVariableType.U32:
                case EVariableType.Single:
                    return 32*(int) type.Dimension;
                case EVariableType.S64:
                case EVariableType.U64:
                case EVariableType.Double:
                    return 64*(int) type.Dimension;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }

        /// <summary>
        /// Width of one element regardless of dimension: 8, 16, 32 or 64 bits.
        /// </summary>
        private static int GetAccessSize(TrcVariableType type)
        {
            switch (type.BaseType)
            {
                case EVariableType.S8:
                case EVariableType.U8:
                    return 8;
                case EVariableType.S16:
                case EVariableType.U16:
                    return 16;
                case EVariableType.S32:
                case EVariableType.U32:
                case EVariableType.Single:
                    return 32;
                case EVariableType.S64:
                case EVariableType.U64:
                case EVariableType.Double:
                    return 64;
                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
