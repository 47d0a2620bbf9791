/*
 * Groups HilFrameWithPorts objects by ShortName in a SortedDictionary, so Values enumerates keys
 * in sorted order, and keeps each group's list ordered by Id without elements that Contains
 * already finds.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace torneTec.FlexRayMM.TrcFileGenerator.Internal.DataStructure.PDURelated
{
    internal class MergedHilFrames
    {
        private readonly IDictionary<string, IList<HilFrameWithPorts>> mergedPDUs;

        public MergedHilFrames()
        {
            this.mergedPDUs = new SortedDictionary<string, IList<HilFrameWithPorts>>();
        }

        internal void Add(HilFrameWithPorts hilFrameWithPorts)
        {
            var key = hilFrameWithPorts.ShortName;
            IList<HilFrameWithPorts> currentValues;

            // A new ShortName starts a one-element List, which is what makes the List cast below
            // valid.
            if (!this.mergedPDUs.ContainsKey(key))
            {
                currentValues = new List<HilFrameWithPorts>();
                currentValues.Add(hilFrameWithPorts);
                this.mergedPDUs.Add(key, currentValues);
            }
            else
            {
                this.mergedPDUs.TryGetValue(key, out currentValues);
                // Contains uses HilFrameWithPorts equality; an element already present is ignored.
                if (currentValues != null && !currentValues.Contains(hilFrameWithPorts))
                {
                    // The list is re-sorted after every insert, so adding a frame with a smaller
                    // Id after a larger one moves it ahead.
                    currentValues.Add(hilFrameWithPorts);

                    //keep the list sorted by id
                    ((List<HilFrameWithPorts>)currentValues).Sort(
                        delegate (HilFrameWithPorts element1, HilFrameWithPorts element2)
                        {
                            return element1.Id.CompareTo(element2.Id);
                        }
                    );
                }
            }
        }

        /// <summary>
        /// Returns the internal dictionary itself, so changes made by a caller alter this object.
        /// </summary>
        internal IDictionary<string, IList<HilFrameWithPorts>> Values
        {
            get { return this.mergedPDUs; }
        }
    }
}
