/*
 * ProgramInstruction decoding and OverlayGenerator and OverlayFiller code generation are checked
 * here. Instruction tests pass a device, a processor and either a whole word or an opcode plus a
 * word, then compare the decoded fields; fields that do not belong to the decoded kind come back
 * null. The overlay tests read the generated text lines: leading nop padding, the end of the
 * codeblock, the loop count constant, the block label and the final jump, and they add the cycles
 * back up to the requested total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CalteZa.Common;
using CalteZa.Ide;
using NUnit.Framework;
using static CalteZa.Common.Enums;
using Kind = CalteZa.Ide.ProgramInstruction.AICInstructionType;

namespace Core.Tests
{
    public class IdeTests
    {
        [TestCase(DeviceType.AIC3254, AICTargetProcessor.ADC, 0x300405u, 6u, Kind.ACC_INIT, 1u, 5u)]
        [TestCase(DeviceType.ADC3101, AICTargetProcessor.ADC, 0x38307u, 7u, Kind.ACC, 3u, 7u)]
        [TestCase(DeviceType.TSC2117, AICTargetProcessor.DAC, 0x304405u, 6u, Kind.ACC_INIT, 17u, 5u)]
        [TestCase(DeviceType.AIC3262B, AICTargetProcessor.ADC, 0x18004009u, 6u, Kind.ACC_INIT, 2u, 9u)]
        public void DecodesAccumulateWords(DeviceType device, AICTargetProcessor proc, uint word, uint opcode, Kind kind, uint coef, uint data)
        {
            // The three-argument form decodes the opcode from the word itself; the four-argument
            // form below takes it separately.
            ProgramInstruction pi = new ProgramInstruction(device, proc, word);
            Assert.AreEqual(new object[] { opcode, kind, coef, data }, new object[] { pi.Opcode, pi.InsType, pi.CoefAddr, pi.DataAddr });
            // Jump amounts belong only to jump kinds, so accumulate kinds leave RelJumpAmt null.
            Assert.IsNull(pi.RelJumpAmt);
        }

        [Test]
        public void DecodesOtherKindsAndRebuildsWords()
        {
            // The word puts port 3 from bit 10 and coefficient 7 in the low bits; an input
            // instruction has no data address, so DataAddr is expected null.
            ProgramInstruction input = new ProgramInstruction(DeviceType.AIC3254, AICTargetProcessor.DAC, 0x01u, 0x10000u | (3u << 10) | 7u);
            Assert.AreEqual(new object[] { Kind.INPUT_COEFF, 3u, 7u, null }, new object[] { input.InsType, input.PortAddr, input.CoefAddr, input.DataAddr });
            // The expected jump amount 2053 is 2 * 1024 + 5, the field at bit 17 joined to the low
            // bits, while 4 at bit 10 is the condition and 1 at bit 15 is StoreRestore.
            ProgramInstruction jump = new ProgramInstruction(DeviceType.DAC3220, AICTargetProcessor.DAC, 0x11u, (2u << 17) | (1u << 15) | (4u << 10) | 5u);
            Assert.AreEqual(new object[] { Kind.JUMP, 2053u, 4u, 1u }, new object[] { jump.InsType, jump.RelJumpAmt, jump.Condition, jump.StoreRestore });
            // M 9 comes from bit 13 and N 4 from bit 3; the low value 4 yields AIC 1 and AID 0.
            ProgramInstruction repeat = new ProgramInstruction(DeviceType.AIC3263, AICTargetProcessor.DAC, 0u, (9u << 13) | (4u << 3) | 4u);
            Assert.AreEqual(new object[] { Kind.REPEAT, 9u, 4u, 1u, 0u }, new object[] { repeat.InsType, repeat.MValue, repeat.NValue, repeat.AIC, repeat.AID });
            // A word that holds no program counter leaves it at all ones.
            Assert.AreEqual(0xFFFFFFFFu, new ProgramInstruction(DeviceType.AIC3254, AICTargetProcessor.ADC, 0u).ProgramCounter);
        }

        [Test]
        public void OverlayFillerTrimsSharedNops()
        {
            OverlayFiller filler = new OverlayFiller();
            filler.Add(new OverlayGenerator(3));
            filler.Add(new OverlayGenerator(5, 5, AICTargetProcessor.ADC, DeviceType.AIC3254));
            filler.Add(new OverlayGenerator(10, 4, AICTargetProcessor.ADC, DeviceType.AIC3254));
            // Trim returns 3 and leaves extra nops of 0, 2 and 0 on the three overlays.
            Assert.AreEqual(3, filler.Trim());
            Assert.AreEqual(new[] { 0, 2, 0 }, filler.Overlays.Select(o => o.ExtraNops).ToArray());
            List<string> jump = filler.Overlays[2].GetString();
            Assert.AreEqual(8, jump.Count);
            StringAssert.StartsWith("jump jmp OvJump", jump[0]);
            // Substring(9) drops the nine characters "jump jmp ", leaving the label, which must
            // reappear with a colon as the jump overlay's last line.
            Assert.AreEqual(jump[0].Substring(9) + ":", jump[7]);
        }

        // Loop cost: acc_init, nop (+ a nop with a register pipeline phase), then count+2
        // (count+3) iterations of acc and jump; the nops fill the rest of the memory.
        // Each loop has its own codeblock, count and label.
        [TestCase(DeviceType.AIC3254, 8, 21, 3, "_NopLoop 8 ")]
        [TestCase(DeviceType.AIC3262B, 6, 20, 1, "_NopLoop 8 ")]
        public void OverlayLoopFillsCyclesExactly(DeviceType device, int memory, int cycles, int nops, string jump)
        {
            List<string> lines = new OverlayGenerator(memory, cycles, AICTargetProcessor.ADC, device).GetString();
            // Two generators with the same arguments are built so that the test can check each one
            // gets its own block name.
            List<string> other = new OverlayGenerator(memory, cycles, AICTargetProcessor.ADC, device).GetString();
            Assert.AreEqual(nops, lines.TakeWhile(l => l == "nop").Count());
            Assert.AreEqual(".endcodeblock", lines[nops]);
            // The line three after the padding is the label line, and its second word is the block
            // name.
            string block = lines[nops + 3].Split(' ')[1];
            StringAssert.StartsWith("Overlay_Block_", block);
            StringAssert.Contains(" " + block + "_Count =", lines[nops + 2]);
            StringAssert.Contains(block + jump, lines.Last());
            Assert.AreNotEqual(block, other[nops + 3].Split(' ')[1]);
            // Lines of acc_init or nop after the padding, plus two cycles, acc and jump, for each
            // count in the final line. For AIC3254, 3 nops + 2 lines + 2 * 8 = 21; for AIC3262B
            // the extra pipeline nop gives 1 + 3 + 16 = 20.
            int loopCycles = lines.Count(l => l.StartsWith("acc_init") || l == "nop") - nops + 2 * int.Parse(jump.Split(' ')[1]);
            Assert.AreEqual(cycles, nops + loopCycles);
        }

        [Test]
        public void OverlayOddLoopCountThrows()
        {
            // cycles 20, loop overhead 6, memory 8: 20-6-3 = 11 loop cycles, not a whole loop.
            Assert.Throws<Exception>(() => new OverlayGenerator(8, 20, AICTargetProcessor.ADC, DeviceType.AIC3254));
            // A memory of zero also throws.
            Assert.Throws<Exception>(() => new OverlayGenerator(0, 4, AICTargetProcessor.ADC, DeviceType.AIC3254));
        }
    }
}
