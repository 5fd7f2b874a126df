/*
 * Keeps an ordered list of DRCInstance objects, creating the list if it is missing before each
 * use, and supports appending, index lookup with a range check, and counting.
 */
using System.Collections.Generic;

namespace DRCGUI
{
    public class DRC_Instances
    {
        private List<DRCInstance> instances;

        public DRC_Instances()
        {
            Initialize();
        }

        private void Initialize()
        {
            if (instances == null) instances = new List<DRCInstance>();
        }

        public void Add(DRCInstance inst)
        {
            Initialize();
            instances.Add(inst);
        }

        public DRCInstance GetInstance(int index)
        {
            Initialize();
            // An index that is negative or past the end returns null instead of throwing.
            if (index >= 0 && instances.Count > index) return instances[index];
            else return null;
        }

        public int Count { get { Initialize(); return instances.Count; } }
    }
}
