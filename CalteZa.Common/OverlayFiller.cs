/*
 * Builds assembly text that fills an overlay slot with a given amount of memory and a given number
 * of cycles. OverlayGenerator picks one of three shapes from the two numbers: plain nops when they
 * are equal, nops plus a jump over unexecuted nops when memory is larger, or nops followed by a
 * separate counted delay-loop codeblock when cycles are larger. Jump and Loop turn their parts
 * into lines, and OverlayFiller collects generators so that Trim can remove the nops they all
 * share. Jumps made from memory and cycles, and every loop, take names from static counters so the
 * names don't repeat.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CalteZa.Common
{
    public class OverlayFiller
    {
        private List<OverlayGenerator> overlays;

        public OverlayFiller()
        {
            overlays = new List<OverlayGenerator>();
        }

        public void Add(OverlayGenerator og)
        {
            overlays.Add(og);
        }

        public List<OverlayGenerator> Overlays { get { return overlays; } }

        /// <summary>
        /// Finds the smallest ExtraNops over all generators and removes that many from each,
        /// returning the count removed. Example: generators with 3, 5 and 2 nops end up with 1, 3
        /// and 0, and Trim returns 2. An empty list, or any generator with no nops, leaves
        /// everything unchanged and returns 0.
        /// </summary>
        public int Trim()
        {
            if (overlays != null && overlays.Count > 0)
            {
                int minNop = -1;
                foreach (OverlayGenerator o in overlays)
                {
                    if (minNop == -1 || o.ExtraNops < minNop)
                    {
                        minNop = o.ExtraNops;
                    }
                }

                if (minNop > 0)
                {
                    foreach (OverlayGenerator o in overlays)
                    {
                        o.RemoveNops(minNop);
                    }
                    return minNop;
                }
                else if (minNop == 0)
                {
                    return 0;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// Overlay filler that is capable of generating memory and streams of instructions to be inserted in other mini DSP codeblocks and their overlays.
    /// </summary>
    public class OverlayGenerator
    {
        /// <summary>
        /// Shared by every instance and bumped per jump, so the names OvJump0, OvJump1 and so on
        /// never repeat.
        /// </summary>
        private static int i = 0;

        private int nops;
        private Loop loop;
        private bool hasLoop;
        private Jump jump;
        private bool hasJump;

        public OverlayGenerator()
        {
            nops = 0;
            loop = null;
            jump = null;
            hasLoop = false;
            hasJump = false;
        }

        public OverlayGenerator(int nop_count)
        {
            nops = nop_count;
            loop = null;
            jump = null;
            hasLoop = false;
            hasJump = false;
        }

        public OverlayGenerator(int memory, int cycles, Enums.AICTargetProcessor proc, Enums.DeviceType device)
        {
            // Equal memory and cycles: the slot is filled with that many nops and nothing else.
            if (memory == cycles)
            {
                nops = memory;
                loop = null;
                jump = null;
                hasLoop = false;
                hasJump = false;
                return;
            }
            else if (memory > cycles)
            {
                if (memory < NUM_MEMORY_TO_ADD_JUMP)
                {
                    throw new Exception("Not enough memory to complete jump");
                }
                if (cycles < NUM_CYCLES_TO_ADD_JUMP)
                {
                    throw new Exception("Not enough cycles to complete jump");
                }
                // Keeps the executed path at cycles lines: cycles - 1 nops, then the jump, while
                // the memory - cycles inner nops are jumped over. Example: memory 10, cycles 4
                // gives 3 nops, the jump, 6 skipped nops and the label, so 3 + 1 + 6 = 10
                // instruction lines.
                nops = cycles - 1;
                loop = null;
                jump = new Jump("OvJump" + i, memory - cycles);
                i++;
                hasLoop = false;
                hasJump = true;
                return;
            }
            else
            {
                if (memory < NUM_MEMORY_TO_ADD_LOOP)
                {
                    throw new Exception("Not enough memory to complete loop");
                }

                if (cycles < AssemblerOverlaySupport.GetLoopCycles(device))
                {
                    throw new Exception("Not enough cycles to complete loop");
                }

                // Cycles beyond the loop overhead and the plain nops must be spent inside the
                // loop. Example: with memory 7, cycles 20 and a loop overhead of 6, loopcount
                // starts at 14, nopcount is 2, and 12 cycles remain, which divides by 2, so the
                // Loop gets 12 cycles and a count of 6.
                int loopcount = (int)cycles - AssemblerOverlaySupport.GetLoopCycles(device);
                int nopcount = memory - NUM_MEMORY_TO_ADD_LOOP;
                // This local shadows the field; the field is only set at this.nops below, after
                // the divisibility check has passed.
                int nops = nopcount;
                loopcount  = loopcount - nopcount;
                
                // An odd remainder can't be spent in whole loop passes, so the request is rejected
                // rather than rounded.
                if (loopcount % OverlayGenerator.NUM_CYCLES_PER_LOOP != 0)
                {
                    throw new Exception("not a proper loop count:  Loops requested=" + loopcount + ", not divisible by " + NUM_CYCLES_PER_LOOP);
                }

                this.nops = nops;
                this.loop = new Loop(device, loopcount, proc);
                jump = null;
                hasLoop = true;
                hasJump = false;
            }
        }

        /// <summary>
        /// Create an overlay block that simulates the number of nops and then jumps to the position for the next codeblock
        /// </summary>
        /// <param name="nop_count"></param>
        /// <param name="jump_name"></param>
        /// <param name="inner_jump_nop_count"></param>
        public OverlayGenerator(int nop_count, string jump_name, int inner_jump_nop_count)
        {
            nops = nop_count;
            loop = null;
            jump = new Jump(jump_name, inner_jump_nop_count);
            hasLoop = false;
            hasJump = true;
        }

        public int ExtraNops { get { return nops; } }


        /// <summary>
        /// Remove a number of nops
        /// </summary>
        /// <param name="nops_to_remove"></param>
        public void RemoveNops(int nops_to_remove)
        {
            // Trim only ever removes the minimum over all generators, so this throw cannot fire
            // from there.
            if (nops_to_remove > this.nops)
            {
                throw new Exception("Cannot remove more nops than exist");
            }
            nops = nops - nops_to_remove;
        }

        /// <summary>
        /// Order matters: nops come first, then the jump with its skipped nops and label, and a
        /// loop is emitted last behind .endcodeblock, because Loop.GetString opens a codeblock of
        /// its own.
        /// </summary>
        public List<string> GetString()
        {
            List<string> ret = new List<string>();
            for (int x = 0; x < nops; x++)
            {
                ret.Add("nop");
            }
            if (hasJump)
            {
                ret.AddRange(jump.GetString());
            }
            if (hasLoop)
            {
                ret.Add(".endcodeblock");
                ret.AddRange(loop.GetString());
            }
            return ret;
        }

        /// <summary>
        /// Read by the constructors above; as public static fields, a change to one affects every
        /// later generator.
        /// </summary>
        public static int NUM_MEMORY_TO_ADD_LOOP = 5;
        public static int NUM_CYCLES_PER_LOOP = 2;
        public static int NUM_CYCLES_TO_ADD_JUMP = 1;
        public static int NUM_MEMORY_TO_ADD_JUMP = 1;
        public static int COUNTMAX = 1000;

    }

    /// <summary>
    /// Emits a counted delay loop as a separate codeblock for the ADC or DAC miniDSP, with its pass
    /// count stored as a coefficient named after the block.
    /// </summary>
    class Loop
    {
        private const string commentTok = ";";

        public Loop(Enums.DeviceType dev, int loop_cycles, Enums.AICTargetProcessor proc)
        {
            cycles = loop_cycles;
            device = dev;
            Processor = proc;
            memSupport = new MemorySupport();
            // Each loop gets its own block, count and label names, so a program can hold several.
            blockName = "Overlay_Block_" + blocks++;
        }

        public int Cycles
        {
            get { return cycles; }
            set { cycles = value; }
        }

        public Enums.DeviceType Device
        {
            get { return device; }
            set { device = value; }
        }

        public Enums.AICTargetProcessor Processor
        {
            get { return proc; }
            set { proc = value; }
        }

        public List<string> GetString()
        {
            List<string> ret = new List<string>();
            string block_name = blockName;
            string proc = Processor== Enums.AICTargetProcessor.ADC_miniDSP?"miniDSP_A":"miniDSP_D";
            // Each pass is charged NUM_CYCLES_PER_LOOP cycles, so 12 cycles give a count of 6;
            // integer division drops any remainder.
            int count = Cycles / NUM_CYCLES_PER_LOOP;

            //Very important to have the block setup
            ret.Add(string.Format(".coeff_{0} MinusOne_Int =-1 $common", proc));
            ret.Add(string.Format(".coeff_{0} {1}_Count ={2}", proc, block_name, count));
            ret.Add(string.Format(".codeblock {0} target={1}", block_name, proc));
            ret.Add(string.Format("acc_init {0}_Count data_one {1} Acc = N (start a delay loop)", block_name, commentTok)); 
            ret.Add("nop");
            // Devices with a register pipeline phase get one more nop here, and their jump below
            // is given count + 3 instead of count + 2.
            if (memSupport.HasRegisterPipelinePhase(Device))
            {
                ret.Add("nop");
            }
            ret.Add(string.Format("{0}_NopLoop:", block_name));
            ret.Add(string.Format("acc      MinusOne_Int data_one  {0} Acc = N-1", commentTok)); 
            if (memSupport.HasRegisterPipelinePhase(Device))
            {
                ret.Add(string.Format("jump     jmp_sz {0}_NopLoop {1} {2} stop when loop iterates n+3 times ", block_name, count+3, commentTok));
            }
            else
            {
                ret.Add(string.Format("jump     jmp_sz {0}_NopLoop {1} {2} stop when loop iterates n+2 times ", block_name, count+2, commentTok));
            }

            return ret;
        }
        private static int blocks = 0;
        private readonly string blockName;
        private MemorySupport memSupport;
        private int cycles;
        private Enums.DeviceType device;
        private Enums.AICTargetProcessor proc;
        /// <summary>
        /// This copy is separate from OverlayGenerator.NUM_CYCLES_PER_LOOP, so both must be changed
        /// together to keep the divisibility check and the loop count in step.
        /// </summary>
        private int NUM_CYCLES_PER_LOOP = 2;
    }

    public struct CyclesMemory
    {
        public CyclesMemory(int memory, int cycles)
        {
            m = memory;
            c = cycles;
        }

        public int Memory { get { return m; } set { m = value; } }
        public int Cycles { get { return c; } set { c = value; } }

        private int m;
        private int c;
    }

    class Jump
    {
        public Jump(string name, int nopcount)
        {
            Name = name;
            InnerNop = nopcount;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public int InnerNop
        {
            get { return innerNop; }
            set { innerNop = value; }
        }

        /// <summary>
        /// Yields the jump, InnerNop nops that execution skips, and the target label; an unset or
        /// empty name throws before any line is built.
        /// </summary>
        public List<string> GetString()
        {
            if (String.IsNullOrEmpty(Name))
            {
                throw new Exception("Jump name not set");
            }
            List<string> ret = new List<string>();
            ret.Add("jump jmp " + name);
            for (int x = 0; x < InnerNop; x++)
            {
                ret.Add("nop");
            }
            ret.Add(name + ":");
            return ret;
        }

        private string name;
        private int innerNop; 
    }
}
