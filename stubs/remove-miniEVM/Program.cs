// Stand-in for remove-miniEVM.exe, the outside tool that makes the EVM's USB adapter re-enumerate
// after its firmware has been programmed; the real tool can't be had. EvmFirmwarePopup (020) starts
// it from <install folder>\UsbFirmware\ after a successful ProgramEEPROM, reads its output and
// waits up to 10 seconds, then asks the user to replug the board. The board here is a stand-in
// (stubs/EvmBoard) with nothing to re-enumerate, so this only says so and exits with 0.
using System;

namespace RemoveMiniEvm
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.WriteLine("remove-miniEVM: EVM adapter removed, replug the board.");
            return 0;
        }
    }
}
