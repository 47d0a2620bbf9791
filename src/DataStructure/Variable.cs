/*
 * Represents a trc variable: a mandatory type parameter plus optional alias, flags, scale, unit,
 * bitmask, description and value parameters. Each setter replaces whatever parameter of that kind
 * was set before. Parameters builds a new list on every read, with type first and unset parameters
 * left out. TrcPath climbs the parent chain and builds a slash-separated path, preferring a
 * variable's alias over its name and stripping quotes from aliases and group names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    internal class Variable : TrcElement, IVariable
    {
        private AliasParameter alias;

        private FlagsParameter flags;

        private ScaleParameter scale;

        private UnitParameter unit;

        private readonly TypeParameter type;

        private BitMaskParameter bitmask;

        private DescriptionParameter desc;

        private ValueParameter value;

        public Variable(string name, TrcVariableType type, ITrcElement parent, ETrcElementType trcElementType)
            : base(name, parent, trcElementType)
        {
            // These checks run only after the base constructor has already received name.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (type == null)
            {
                throw new ArgumentNullException("type");
            }

            // name and parent are fields inherited from TrcElement and are assigned again here.
            this.name = name;
            this.type = new TypeParameter(type);
            this.parent = parent;
        }

        public void SetAlias(string aliasString)
        {
            this.alias = new AliasParameter(aliasString);
        }

        public void SetFlags(ETrcFlag trcFlags)
        {
            this.flags = new FlagsParameter(trcFlags);
        }

        /// <summary>
        /// SetScale and SetBackScale share the scale field, so whichever is called last wins.
        /// </summary>
        public void SetScale(string firstNumerator, params string[] numeratorArray)
        {
            this.scale = new ScaleParameter(firstNumerator, numeratorArray);
        }

        public void SetBackScale(string[] numeratorArray, string[] denominatorArray)
        {
            this.scale = new ScaleParameter(numeratorArray, denominatorArray);
        }

        public void SetUnit(string trcUnit)
        {
            this.unit = new UnitParameter(trcUnit);
        }

        public void SetBitmask(ulong trcBitmask)
        {
            this.bitmask = new BitMaskParameter(trcBitmask);
        }

        public void SetDescription(string description)
        {
            this.desc = new DescriptionParameter(description);
        }

        public void SetValue(string valueParameter)
        {
            this.value = new ValueParameter(valueParameter);
        }

        private static void InsertIfNotNull(ICollection<ITrcParameter> parameters, ITrcParameter trcParameter)
        {
            if (trcParameter != null)
            {
                parameters.Add(trcParameter);
            }
        }

        /// <summary>
        /// Fixed order: type, value, flags, alias, bitmask, scale, unit, description. The list is
        /// new on each read, so changing it does not change the variable.
        /// </summary>
        public override ICollection<ITrcParameter> Parameters
        {
            get
            {
                IList<ITrcParameter> parameters = new List<ITrcParameter>();
                parameters.Add(this.type);
                Variable.InsertIfNotNull(parameters, this.value);
                Variable.InsertIfNotNull(parameters, this.flags);
                Variable.InsertIfNotNull(parameters, this.alias);
                Variable.InsertIfNotNull(parameters, this.bitmask);
                Variable.InsertIfNotNull(parameters, this.scale);
                Variable.InsertIfNotNull(parameters, this.unit);
                Variable.InsertIfNotNull(parameters, this.desc);

                return parameters;
            }
        }

        public override string Name
        {
            get { return this.name; }
        }

        public string TrcPath
        {
            get
            {
                // Starts empty, and each level of GetTrcPath puts its own "/segment" in front of
                // it.
                var trcPath = string.Empty;
                Variable.GetTrcPath(this, ref trcPath);

                return trcPath;
            }
        }

        public EVariableType DataType
        {
            get { return this.type.BaseType; }
        }

        public bool IsPointer
        {
            get { return this.type.IsPointer; }
        }

        public uint ArrayLength
        {
            get { return this.type.Dimension; }
        }

        public Boolean IsReadOnly
        {
            get
            {
                // Substring test on the flag names, so any flag whose name contains READONLY
                // counts; without flags the result is false.
                return this.flags != null && this.flags.Value.Contains("READONLY");
            }
        }

        /// <summary>
        /// Recursive: a variable with alias "\"a\"" under group "G" gives "/a" first, then "/G/a".
        /// Recursion stops at an element without a parent; an element that is neither IVariable nor
        /// IGroup adds nothing and stops the climb.
        /// </summary>
        private static void GetTrcPath(ITrcElement trcElement, ref string tempPath)
        {
            StringBuilder path = new StringBuilder(tempPath);

            if (trcElement is IVariable)
            {
                var trcVariable = trcElement as IVariable;

                // Reads the alias through Parameters, so each variable level builds a fresh
                // parameter list.
                string rawAlias = Variable.GetRawAlias(trcVariable.Parameters);

                if (rawAlias != null)
                {
                    path.Insert(0, "/" + rawAlias);
                }
                else
                {
                    path.Insert(0, "/" + trcElement.Name);
                }

                tempPath = path.ToString();

                if (trcElement.Parent != null)
                {
                    GetTrcPath(trcElement.Parent, ref tempPath);
                }
            }
            else if (trcElement is IGroup)
            {
                var trcGroup = trcElement as IGroup;

                // Quotes are removed from group names just as they are from aliases.
                path.Insert(0, "/" + trcGroup.Name.Replace("\"", String.Empty));

                tempPath = path.ToString();

                if (trcElement.Parent != null)
                {
                    GetTrcPath(trcElement.Parent, ref tempPath);
                }
            }
        }

        /// <summary>
        /// Returns the first alias parameter with a non-null value, quotes removed, or null when
        /// there is none.
        /// </summary>
        private static string GetRawAlias(IEnumerable<ITrcParameter> parameters)
        {
            foreach (ITrcParameter trcParameter in parameters)
            {
                if (trcParameter is AliasParameter && trcParameter.Value != null)
                {
                    return trcParameter.Value.Replace("\"", String.Empty);
                }
            }

            return null;
        }
    }
}
