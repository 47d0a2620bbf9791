namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    using torneTec.FlexRayMM.TrcFileGenerator.Interfaces;

    /// <summary>
    /// Represents a scale parameter of a trc file item.
    /// </summary>
    internal class ScaleParameter : ITrcParameter
    {
        /// <summary>
        /// Contains the value of the parameter
        /// </summary>
        private string value;

        /// <summary>
        /// Contains the name of a trace source scale parameter.
        /// </summary>
        private readonly string name;


        /// <summary>
        /// Initializes a new instance of the <see cref="ScaleParameter"/> class.
        /// </summary>
        /// <param name="firstNumerator">The first numerator entry.</param>
        /// <param name="numeratorArray">The array of numerator entries.</param>
        public ScaleParameter(string firstNumerator, params string[] numeratorArray)
        {
            // Joins the mandatory first entry with the rest, so this constructor always has at
            // least one numerator.
            string[] numeratorCollection = new string[numeratorArray.Length + 1];
            numeratorCollection[0] = firstNumerator;
            Array.Copy(numeratorArray, 0, numeratorCollection, 1, numeratorArray.Length);
            // Without a denominator the value is only the numerator list, for example "[1 0.5]".
            SetValue(numeratorCollection, null);
            this.name = "scale";
        }

        /// <summary>
        /// Creates and initializes a new instance of the <see cref="ScaleParameter"/> class.
        /// </summary>
        /// <param name="numeratorArray">The array of numerator entries.</param>
        /// <param name="denominatorArray">The array of denominator entries.</param>
        public ScaleParameter(ICollection<string> numeratorArray, ICollection<string> denominatorArray)
        {
            SetValue(numeratorArray, denominatorArray);
            // Both parts give "numerator / denominator", for example "[0 1] / [2]"; a null or
            // empty denominator is left out.
            this.name = "scaleback";
        }

        /// <summary>
        /// Sets the value of the trace source scaling parameter.
        /// </summary>
        /// <param name="numerator">The numerator part of the fraction.</param>
        /// <param name="denominator">The denominator part of the fraction.</param>
        private void SetValue<T>(ICollection<T> numerator, ICollection<T> denominator)
        {
            if (numerator == null)
            {
                throw new ArgumentNullException("numerator");
            }

            // An empty numerator would give "[]", so it is rejected.
            if (numerator.Count == 0)
            {
                throw new ArgumentOutOfRangeException("numerator");
            }
            
            var builder = new StringBuilder();
            builder.Append(GetArrayString(numerator));
            if (denominator != null && denominator.Count > 0)
            {
                builder.AppendFormat(" / {0}", GetArrayString(denominator));
            }

            this.value = builder.ToString();
        }

        /// <summary>
        /// Gets a string representation which represents a String[] in trc.
        /// </summary>
        /// <param name="objects">The tart objects to convert.</param>
        /// <returns>The string representation of the objects.</returns>
        private static string GetArrayString<T>(IEnumerable<T> objects)
        {
            var builder = new StringBuilder();
            builder.Append("[");

            bool first = true;
            foreach (var entry in objects)
            {
                if (first)
                {
                    first = false;
                }
                else
                {
                    builder.Append(" ");
                }

                builder.Append(entry);
            }

            builder.Append("]");
            return builder.ToString();
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the value.
        /// </summary>
        public string Value
        {
            get { return this.value; }
        }
    }
}
