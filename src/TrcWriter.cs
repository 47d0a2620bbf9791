/*
 * Writes a tree of TRC groups as indented text lines through a caller-supplied delegate.
 * WriteTrcGroup recurses over the tree and emits, for each group, a "group" header, its parameters
 * in braces, its variables and its subgroups, then "endgroup". The only shared state is
 * structureDepth, which Tab and BackTab raise and lower in pairs around each nested section. Every
 * line except the trailing blank lines is prefixed with structureDepth times tabWidth spaces.
 */
using System;
using System.Collections.Generic;
using System.Text;
using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal
{
    internal class TrcWriter
    {
        /// <summary>
        /// Rejects a null delegate and limits the indentation width to 0 through 8 spaces.
        /// </summary>
        public TrcWriter(AppendLine appendLine, uint tabWidth)
        {
            if (appendLine == null)
            {
                throw new ArgumentNullException("appendLine");
            }
            if (tabWidth > 8)
            {
                throw new ArgumentOutOfRangeException("tabWidth");
            }
            this.appendLine = appendLine;
            this.tabWidth = tabWidth;
        }

        /// <summary>
        /// A null or childless root writes nothing at all; otherwise depth restarts at zero and two
        /// unindented blank lines close the output.
        /// </summary>
        public void WriteTrcStructure(IGroup root)
        {
            if ((root != null) && (root.Children.Count > 0))
            {
                structureDepth = 0;
                WriteTrcGroup(root);
                appendLine(string.Empty);
                appendLine(string.Empty);
            }
        }

        #region Writer
        /// <summary>
        /// AppendFormat is called without a provider, so the current culture formats the arguments.
        /// </summary>
        private void AppendLine(string format, params object[] objects)
        {
            StringBuilder line = new StringBuilder();
            line.AppendFormat(format, objects);
            this.AppendLine(line.ToString());
        }

        private void AppendLine(string line)
        {
            StringBuilder indentedLine = new StringBuilder();
            indentedLine.AppendFormat("{0}{1}",
                new string(' ', (int)(structureDepth * tabWidth)), line);
            appendLine(indentedLine.ToString());
        }

        private void Tab()
        {
            ++structureDepth;
        }

        private void BackTab()
        {
            // Clamped at zero, so an extra BackTab cannot wrap the unsigned depth around.
            if (structureDepth > 0)
            {
                --structureDepth;
            }
        }

        /// <summary>
        /// Parameters stay at the header's depth while variables and subgroups sit one level
        /// deeper; with tabWidth 2 a group A holding variable V gives the lines group "A", two
        /// spaces then V, and endgroup. The balanced Tab and BackTab calls keep endgroup aligned
        /// with its header.
        /// </summary>
        private void WriteTrcGroup(IGroup group)
        {
            AppendLine("group \"{0}\"", group.Name);
            WriteTrcParameters(group.Parameters);
            Tab();
            WriteTrcVariables(group.Variables);
            BackTab();
            Tab();
            WriteTRCGroups(group.SubGroups);
            BackTab();
            AppendLine("endgroup");
        }

        /// <summary>
        /// An empty collection writes no braces at all; the parameters inside braces are indented
        /// one level deeper than the braces.
        /// </summary>
        private void WriteTrcParameters(ICollection<ITrcParameter> parameters)
        {
            if (parameters.Count > 0)
            {
                AppendLine("{");
                Tab();
                foreach (ITrcParameter parameter in parameters)
                {
                    WriteTRCParameter(parameter);
                }
                BackTab();
                AppendLine("}");
            }
        }

        private void WriteTrcVariables(IEnumerable<IVariable> variables)
        {
            foreach (IVariable variable in variables)
            {
                WriteTRCVariable(variable);
            }
        }

        private void WriteTRCGroups(IEnumerable<IGroup> groups)
        {
            foreach (IGroup group in groups)
            {
                WriteTrcGroup(group);
            }
        }
        
        private void WriteTRCParameter(ITrcParameter trcParameter)
        {
            AppendLine("{0}: {1}", trcParameter.Name, trcParameter.Value);
        }

        /// <summary>
        /// A variable's parameters open their braces at the variable's own depth, below its name.
        /// </summary>
        private void WriteTRCVariable(IVariable variable)
        {
            AppendLine(variable.Name);
            WriteTrcParameters(variable.Parameters);
        }
        #endregion

        #region private Fields
        private uint structureDepth;
        private readonly uint tabWidth;
        private readonly AppendLine appendLine;
        #endregion
    }
}
