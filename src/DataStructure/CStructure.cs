using System;
using System.Collections.Generic;
using System.Text;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    /// <summary>
    /// Helper class to calculate the array indices of the values in the generated C packing structures.
    /// </summary>
    internal class CStructure
    {
        private readonly string cStructureName;
        private readonly IList<int> positions;
        private readonly IList<FieldDefinition> fields;

        /// <summary>
        /// Creates the object and calulates the index of every field if the packing struct would have been generated.
        /// </summary>
        /// <param name="structureName">Name of the packing struct.</param>
        /// <param name="fields">Required field definitions in correct order.</param>
        public CStructure(string structureName, IEnumerable<FieldDefinition> fields)
        {
            this.cStructureName = structureName;
            this.positions = new List<int>();
            this.fields = new List<FieldDefinition>();

            // Each field is aligned to its access size, e.g. a byte at 0 then a 32-bit field gives
            // 3 padding bytes at 1 and the field at 4.
            int next = 0;
            foreach (FieldDefinition curField in fields)
            {
                // AccessSize must be at least 8 bits, otherwise the modulo divides by zero.
                int accessSizeInBytes = curField.AccessSize / 8;
                int byteshift = next % accessSizeInBytes;
                if (byteshift > 0)
                {
                    this.positions.Add(next);
                    this.fields.Add(new FieldDefinition((accessSizeInBytes - byteshift) * 8, "(padding)"));
                    next += (accessSizeInBytes - byteshift);
                }

                this.positions.Add(next);
                this.fields.Add(curField);
                next += curField.MemorySize / 8;
            }
        }

        /// <summary>
        /// Returns the array index of the value that represents a specific field when accessing the packing structutre.
        /// </summary>
        /// <param name="name">System unique name of the field.</param>
        /// <returns>Array index of the field value in the packing structure.</returns>
        public int GetArrayIndexOfField(string name)
        {
            int index = 0;
            foreach (FieldDefinition curField in this.fields)
            {
                if (curField.Name.Equals(name))
                {
                    int byteslice = curField.AccessSize / 8;
                    int position = this.positions[index];
                    // The index is counted in units of the field's access size, e.g. a 32-bit
                    // field at byte 8 has index 2.
                    return (position / byteslice);
                }

                index++;
            }

            // Thrown when no field has this name; the first field with a matching name wins.
            throw new KeyNotFoundException();
        }

        public string StructureName
        {
            get { return this.cStructureName; }
        }

        /// <summary>
        /// Creates a string representation of the packing struct including every padding contained in that struct.
        /// </summary>
        override public string ToString()
        {
            StringBuilder builder = new StringBuilder();

            for (int i=0; i<this.positions.Count; i++)
            {
                builder.AppendFormat("{0,2} {1,20} {2,1}", this.positions[i], this.fields[i].Name, this.fields[i].MemorySize / 8);
                builder.AppendLine();
            }

            return builder.ToString();
        }
    }
}
