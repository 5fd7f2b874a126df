/*
 * Models how miniDSP code is split into overlays: a component records which channel each named
 * overlay uses, a PFW set maps component names to overlay sets, and each overlay set holds ADC and
 * DAC overlay blocks keyed by name. An overlay block in turn keys ComponentCodeblock values by
 * block name and derives its address range, total memory and total cycles from them, but only
 * after VerifyAlignment confirms that the blocks, sorted by placed address, sit back to back with
 * no gap or overlap. The adders reject duplicate names with an exception, and most lookups throw
 * when a name is missing; GetChannel instead returns -1.
 */
using System;
using System.Collections.Generic;

namespace CalteZa.Common
{
    /// <summary>
    /// Channels maps overlay name to channel number; the constructor always creates it, so the "not
    /// initialized" checks only fire after the Channels setter has been given null.
    /// </summary>
    public class ComponentOverlayInfo
    {
        public ComponentOverlayInfo(string componentID, Enums.AICTargetProcessor processor)
        {
            name = componentID;
            proc = processor;
            channels = new Dictionary<string, int>();
        }

        /// <summary>
        /// Each overlay name may appear once per component; a second AddOverlay with the same name
        /// throws rather than overwriting the first channel.
        /// </summary>
        public void AddOverlay(string ov_name, int channel)
        {
            if (channels == null)
            {
                throw new Exception("ComponentOverlayInfo not initialized.");
            }
            if (channels.ContainsKey(ov_name))
            {
                throw new Exception("Overlay value already entered in component: " + ov_name);
            }
            channels.Add(ov_name, channel);
        }

        /// <summary>
        /// A missing name is not an error here: it yields -1, so callers must treat -1 as "this
        /// component has no channel for that overlay".
        /// </summary>
        public int GetChannel(string ov_name)
        {
            if (channels == null)
            {
                throw new Exception("ComponentOverlayInfo not initialized.");
            }

            if (!channels.ContainsKey(ov_name))
            {
                return -1;
            }
            return channels[ov_name];
        }


        private string name;
        private Enums.AICTargetProcessor proc;
        private Dictionary<string,int> channels;

        public string ComponentID { get { return name; } set { name = value; } }

        public Dictionary<string, int> Channels { get { return channels; } set { channels = value; } }

        public Enums.AICTargetProcessor Processor
        {
            get { return proc; }
            set { proc = value; }
        }
    }

    /// <summary>
    /// Being a struct, a ComponentCodeblock is copied on every read from a dictionary, so changing
    /// a property on a value returned by GetBlock leaves the stored block untouched until it is
    /// written back.
    /// </summary>
    public struct ComponentCodeblock
    {
        private string block_name;
        private int memory_size;
        private int cycle_size;
        private int placed_addr;
        private string original_addr;
        private int max_cycle;
        private int min_cycle;
        private int placed_cycle;
        private string cycle_set;
        private string overlayname;

        /// <summary>
        /// The overlay name comes second, before the sizes, while BlockName is the key later used
        /// by OverlayBlock.Add.
        /// </summary>
        public ComponentCodeblock(string name, string overlay_name, int memsize, int cyclesize, int placed_address, 
            string original_address, int max_cycle_count, int min_cycle_count, int placedCycle,string cycleset)
        {
            memory_size = memsize;
            cycle_size = cyclesize;
            block_name = name;
            placed_addr = placed_address;
            original_addr = original_address;
            max_cycle = max_cycle_count;
            min_cycle = min_cycle_count;
            placed_cycle = placedCycle;
            overlayname = overlay_name;
            cycle_set = cycleset;
        }

        public int MemorySize { get { return memory_size; } set { memory_size = value; } }
        public int CycleSize { get { return cycle_size; } set { cycle_size = value; } }
        public string BlockName { get { return block_name; } set { block_name = value; } }
        public int PlacedAddr { get { return placed_addr; } set { placed_addr = value; } }
        public string OriginalAddr { get { return original_addr; } set { original_addr = value; } }
        public int MaxCycle { get { return max_cycle; } set { max_cycle = value; } }
        public int MinCycle { get { return min_cycle; } set { min_cycle = value; } }
        public int PlacedCycle { get { return placed_cycle; } set { placed_cycle = value; } }
        public string CycleSet { get { return cycle_set; } set { cycle_set = value; } }
        public string Overlayname { get { return overlayname; } set { overlayname = value; } }
    }

    /// <summary>
    /// The constructor takes its values in the order m_1, m_2, c_1, c_2, max_c, max_m, which
    /// differs from the field order, so callers must match arguments by position with care.
    /// </summary>
    public struct DataStore
    {
        public DataStore(int m_1, int m_2, int c_1, int c_2, int max_c, int max_m)
        {
            c1 = c_1;
            c2 = c_2;
            m1 = m_1;
            m2 = m_2;
            maxm = max_m;
            maxc = max_c;
        }

        private int c1;
        private int c2;
        private int m1;
        private int m2;
        private int maxm;
        private int maxc;

        public int C1 { get { return c1; } set { c1 = value; } }

        public int C2 { get { return c2; } set { c2 = value; } }

        public int M1 { get { return m1; } set { m1 = value; } }

        public int M2 { get { return m2; } set { m2 = value; } }

        public int Maxm { get { return maxm; } set { maxm = value; } }

        public int Maxc { get { return maxc; } set { maxc = value; } }
    }

    /// <summary>
    /// Holds one OverlayComponentSet per component name; Add refuses a name already present and
    /// GetComponentOverlay throws for an unknown one, so entries are registered first and looked up
    /// afterwards.
    /// </summary>
    public class OverlayPFWSet
    {
        private Dictionary<string, OverlayComponentSet> componentSet;
        private string name;

        public OverlayPFWSet(string Name)
        {
            this.Name = Name;
            componentSet = new Dictionary<string, OverlayComponentSet>();
        }

        public string Name { get { return name; } set { name = value; } }
        public Dictionary<string, OverlayComponentSet> ComponentSet { get { return componentSet; } set { componentSet = value; } }

        public OverlayComponentSet GetComponentOverlay(string c_name)
        {
            if (!ComponentSet.ContainsKey(c_name))
            {
                throw new Exception("No component overlay set with this name exists:"+c_name);
            }
            return ComponentSet[c_name];
        }

        public void Add(string c_name, OverlayComponentSet component)
        {
            if (ComponentSet.ContainsKey(c_name))
            {
                throw new Exception("A component overlay set with this name already exists:" + c_name);
            }
            ComponentSet.Add(c_name, component);
        }
    }

    /// <summary>
    /// ADC and DAC overlays are kept in separate dictionaries, so the same overlay name may exist
    /// once on each side. The parameterless constructor leaves Name null.
    /// </summary>
    public class OverlayComponentSet
    {
        public OverlayComponentSet()
        {
            dacSet = new Dictionary<string, OverlayBlock>();
            adcSet = new Dictionary<string, OverlayBlock>();
        }

        public OverlayComponentSet(string os_name)
        {
            this.name = os_name;
            dacSet = new Dictionary<string, OverlayBlock>();
            adcSet = new Dictionary<string, OverlayBlock>();
        }

        private Dictionary<string, OverlayBlock> dacSet;
        private Dictionary<string, OverlayBlock> adcSet;
        private string name;

        public Dictionary<string, OverlayBlock> DacOverlayBlocks { get { return dacSet; } set { dacSet = value; } }

        public Dictionary<string, OverlayBlock> AdcOverlayBlocks { get { return adcSet; } set { adcSet = value; } }

        /// <summary>
        /// Copies the dictionary values into a new array in the dictionary's enumeration order,
        /// which is not sorted by name or address; replacing array entries does not change the
        /// dictionary, and null comes back only if DacOverlayBlocks was set to null.
        /// </summary>
        public OverlayBlock[] DacOverlayArray 
        {
            get
            {
                if (DacOverlayBlocks != null)
                {
                    OverlayBlock[] ret = new OverlayBlock[DacOverlayBlocks.Count];
                    int x=0;
                    foreach (OverlayBlock block in DacOverlayBlocks.Values)
                    {
                        ret[x] = block;
                        x++;
                    }
                    return ret;
                }
                return null;
            }
        }

        /// <summary>
        /// Built the same way as DacOverlayArray, from the ADC dictionary.
        /// </summary>
        public OverlayBlock[] AdcOverlayArray
        {
            get
            {
                if (AdcOverlayBlocks != null)
                {
                    OverlayBlock[] ret = new OverlayBlock[AdcOverlayBlocks.Count];
                    int x = 0;
                    foreach (OverlayBlock block in AdcOverlayBlocks.Values)
                    {
                        ret[x] = block;
                        x++;
                    }
                    return ret;
                }
                return null;
            }
        }

        public string Name { get { return name; } set { name = value; } }

        /// <summary>
        /// The ADC flag picks which dictionary is searched; a name held only on the other side
        /// still throws.
        /// </summary>
        public OverlayBlock GetOverlay(string overlay_name, bool ADC)
        {
            if (ADC)
            {
                if (!AdcOverlayBlocks.ContainsKey(overlay_name))
                {
                    throw new Exception("No ADC overlay with that name exists");
                }

                return AdcOverlayBlocks[overlay_name];
            }
            else
            {
                if (!DacOverlayBlocks.ContainsKey(overlay_name))
                {
                    throw new Exception("No DAC overlay with that name exists");
                }

                return DacOverlayBlocks[overlay_name];
            }
        }

        /// <summary>
        /// Keyed by the block's Name at the time of the call, so the name must be set before
        /// adding; renaming the block later does not move its key.
        /// </summary>
        public void AddADC(OverlayBlock ob)
        {
            string name = ob.Name;

            if (AdcOverlayBlocks.ContainsKey(name))
            {
                throw new Exception("An ADC overlay with that name already exists");
            }

            AdcOverlayBlocks.Add(name, ob);
        }

        public void AddDAC(OverlayBlock ob)
        {
            string name = ob.Name;

            if (DacOverlayBlocks.ContainsKey(name))
            {
                throw new Exception("A DAC overlay with that name already exists");
            }

            DacOverlayBlocks.Add(name, ob);
        }
    }

    public class OverlayBlock
    {

        public OverlayBlock()
        {
            cb = new Dictionary<string, ComponentCodeblock>();
        }

        public OverlayBlock(string ob_name)
        {
            name = ob_name;
            cb = new Dictionary<string, ComponentCodeblock>();
        }

        private Dictionary<string, ComponentCodeblock> cb;
        private string name;

        public Dictionary<string, ComponentCodeblock> CodeBlocks { get { return cb; } set { cb = value; } }

        public string Name { get { return name; } set { name = value; } }

        public ComponentCodeblock GetBlock(string block_name)
        {
            if (!CodeBlocks.ContainsKey(block_name))
            {
                throw new Exception("No block with that name exists");
            }

            return CodeBlocks[block_name];
        }

        /// <summary>
        /// Keyed by BlockName at the time of the call; a duplicate name throws instead of replacing
        /// the stored block.
        /// </summary>
        public void Add(ComponentCodeblock c)
        {
            string name = c.BlockName;

            if (CodeBlocks.ContainsKey(name))
            {
                throw new Exception("A block with that name already exists");
            }

            CodeBlocks.Add(name, c);
        }


        /// <summary>
        /// Sorts the blocks by PlacedAddr and checks that each one starts exactly where the
        /// previous one ends. sortedResult is filled before the check, so the caller gets the
        /// sorted array even when false is returned. Zero or one block always counts as aligned.
        /// </summary>
        public bool VerifyAlignment(out ComponentCodeblock[] sortedResult)
        {
            int listCount = this.CodeBlocks.Count;
            // A working copy is taken so that picked blocks can be removed during sorting without
            // touching CodeBlocks.
            Dictionary<string, ComponentCodeblock> enumerableList = new Dictionary<string, ComponentCodeblock>();
            ComponentCodeblock[] sortedList = new ComponentCodeblock[listCount];

            foreach(string s in CodeBlocks.Keys)
            {
                enumerableList.Add(s, CodeBlocks[s]);
            }

            //Sorting
            //copy the backup list selection sorting algorithm to make it easy on myself
            for (int x = 0; x < listCount; x++)
            {
                // Selection sort: each pass scans the remaining blocks for the lowest PlacedAddr,
                // with -1 meaning nothing picked yet; on equal addresses the first one met in
                // enumeration order wins because the test is strict.
                int lowTest = -1;
                string lowString = string.Empty;

                foreach (string s in enumerableList.Keys)
                {
                    if (lowTest == -1 || enumerableList[s].PlacedAddr < lowTest)
                    {
                        lowTest = enumerableList[s].PlacedAddr;
                        lowString = s;
                    }
                }

                sortedList[x] = CodeBlocks[lowString];
                enumerableList.Remove(lowString);
            }

            sortedResult = sortedList;


            //Contiguous memory checking
            for (int x = 1; x < listCount; x++)
            {
                int op_sub_1_addr = sortedList[x - 1].PlacedAddr;
                int op_sub_1_size = sortedList[x - 1].MemorySize;
                int op_addr = sortedList[x].PlacedAddr;

                // Example: a block at 10 with size 4 must be followed by one at 14; a next block
                // at 15 (gap) or 12 (overlap) makes the result false.
                if (op_sub_1_addr + op_sub_1_size != op_addr)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sums MemorySize over all blocks, refusing non-contiguous layouts; an empty block yields
        /// 0 rather than throwing.
        /// </summary>
        public int GetMemorySize()
        {
            ComponentCodeblock[] sl;
            if (!VerifyAlignment(out sl))
            {
                throw new Exception("Memory blocks are not contiguous.");
            }

            int size = 0;
            foreach (string s in CodeBlocks.Keys)
            {
                size += CodeBlocks[s].MemorySize;
            }
            return size;
        }

        /// <summary>
        /// After sorting, the first entry holds the lowest placed address; an empty block has no
        /// entries and throws.
        /// </summary>
        public int GetLowAddress()
        {
            ComponentCodeblock[] sl;
            if (!VerifyAlignment(out sl))
            {
                throw new Exception("Memory blocks are not contiguous.");
            }

            if (sl != null && sl.Length > 0)
            {
                int low = sl[0].PlacedAddr;

                return low;
            }
            else
            {
                throw new Exception("Unable to access memory blocks.");
            }
        }

        /// <summary>
        /// Returns the address just past the last block, not its last word. Example: blocks at 10
        /// (size 4) and 14 (size 6) give high 20, and the cross-check 10 + 10 == 20 passes.
        /// GetMemorySize runs VerifyAlignment a second time.
        /// </summary>
        public int GetHighAddress()
        {
            ComponentCodeblock[] sl;
            if (!VerifyAlignment(out sl))
            {
                throw new Exception("Memory blocks are not contiguous.");
            }


            if (sl != null && sl.Length > 0)
            {
                int high = sl[sl.Length - 1].PlacedAddr + sl[sl.Length - 1].MemorySize;

                int low = sl[0].PlacedAddr;

                if (low + GetMemorySize() != high)
                {
                    throw new Exception("Memory block calculations do not match.");
                }

                return high;
            }
            else
            {
                throw new Exception("Unable to access memory blocks.");
            }
        }

        /// <summary>
        /// Cycle sizes are summed without regard to placement, but the contiguity check still runs
        /// first, so a gapped layout throws here too.
        /// </summary>
        public int GetCycleCount()
        {
            ComponentCodeblock[] sl;
            if (!VerifyAlignment(out sl))
            {
                throw new Exception("Memory blocks are not contiguous.");
            }

            int c = 0;
            foreach (string s in CodeBlocks.Keys)
            {
                c += CodeBlocks[s].CycleSize;
            }
            return c;
        }
    }
}
