// Stand-in for UsbDriverWrapper, the driver of the TUSB1020B USB-to-I2C adapter (the evaluation
// board's USB side) that AICI2C and TAS1020I2C call. Only the members those files call. Each
// instance is one adapter (by index); transfers go to the register memories of StandIns.EvmBoard.
// m_LastResult is 0 after a call that succeeded, 7 (device not found) when the adapter is not
// plugged in or not initialised, 6 when the slave does not acknowledge.
using System.Text;
using StandIns;

public class UsbDriverWrapper
{
    const int NoError = 0, NoAck = 6, NotFound = 7;

    public int m_LastResult = NotFound;

    int index;
    bool spi;
    bool initialised;
    int slaveAddr = 0x30;

    public UsbDriverWrapper() : this(0)
    {
    }

    public UsbDriverWrapper(int index)
    {
        this.index = index;
    }

    /// <summary>An adapter routed to SPI (true) or I2C (false).</summary>
    public UsbDriverWrapper(bool enableSPI) : this(0)
    {
        spi = enableSPI;
    }

    /// <summary>Opens the adapter; m_LastResult tells whether it is there.</summary>
    public void Init()
    {
        initialised = index < EvmBoard.Adapters;
        m_LastResult = initialised ? NoError : NotFound;
        if (initialised)
        {
            EvmBoard.SpiEnabled = spi;
        }
    }

    /// <summary>True when exactly one adapter is plugged in.</summary>
    public bool CheckForController()
    {
        return EvmBoard.Adapters == 1;
    }

    public int GetSlaveAddr()
    {
        return initialised ? slaveAddr : -1;
    }

    public bool SetSlaveAddr(byte addr, int mode)
    {
        if (!initialised)
        {
            return false;
        }
        slaveAddr = addr;
        return true;
    }

    public byte Read(int addr)
    {
        byte[] data = new byte[1];
        Transfer(EvmBoard.Read((byte)slaveAddr, addr, data, 0, 1));
        return data[0];
    }

    public byte[] Read(int addr, int length)
    {
        byte[] data = new byte[length];
        Transfer(EvmBoard.Read((byte)slaveAddr, addr, data, 0, length));
        return data;
    }

    public void Write(int addr, byte data)
    {
        Transfer(EvmBoard.Write((byte)slaveAddr, addr, new byte[] { data }, 0, 1));
    }

    public unsafe void Write(int addr, byte* data, int length)
    {
        byte[] buffer = new byte[length];
        for (int i = 0; i < length; i++)
        {
            buffer[i] = data[i];
        }
        Transfer(EvmBoard.Write((byte)slaveAddr, addr, buffer, 0, length));
    }

    void Transfer(bool acknowledged)
    {
        m_LastResult = !initialised ? NotFound : (acknowledged ? NoError : NoAck);
    }

    public string GetBoardType()
    {
        return EvmBoard.GetBoardType(index);
    }

    /// <summary>Board type kept in the EEPROM at slaveAddr, from address, datalen bytes.</summary>
    public string GetBoardType(int slaveAddr, int address, int datalen)
    {
        byte[] data = new byte[datalen];
        EvmBoard.ReadEeprom((byte)slaveAddr, address, data, 0, datalen);
        return Encoding.ASCII.GetString(data).TrimEnd('\0');
    }

    public unsafe bool SetBoardType(byte* asciiCode, int length)
    {
        EvmBoard.SetBoardType(index, new string((sbyte*)asciiCode, 0, length, Encoding.ASCII));
        return initialised;
    }

    public unsafe bool SetBoardType(byte* asciiCode, int length, int slaveAddr, int address, int datalen)
    {
        byte[] data = new byte[datalen];
        for (int i = 0; i < length && i < datalen; i++)
        {
            data[i] = asciiCode[i];
        }
        return initialised && EvmBoard.WriteEeprom((byte)slaveAddr, address, data, 0, datalen);
    }

    public long GetBoardSamplingRate()
    {
        return EvmBoard.SamplingRate;
    }

    public bool SetBoardSamplingRate(int rate)
    {
        EvmBoard.SamplingRate = rate;
        return initialised;
    }

    public long GetFirmwareVersion()
    {
        return EvmBoard.FirmwareVersion;
    }

    /// <summary>Programs the board EEPROM (at 0xA0) with the image file and sample rate.</summary>
    public bool ProgramEEPROM(int nFlowSampleRate, string strPath)
    {
        if (!initialised || !System.IO.File.Exists(strPath))
        {
            return false;
        }
        byte[] image = System.IO.File.ReadAllBytes(strPath);
        EvmBoard.SamplingRate = nFlowSampleRate;
        return EvmBoard.WriteEeprom(0xA0, 0, image, 0, image.Length);
    }

    public int GetBoardUserID()
    {
        return EvmBoard.UserId;
    }

    /// <summary>cmd 1 drives the masked GPIO pins low, cmd 2 releases them all; returns the pins.</summary>
    public int ControlGPIO(byte mask, byte cmd)
    {
        if (cmd == 1)
        {
            EvmBoard.Gpio = (byte)(mask & 0x03);
        }
        else if (cmd == 2)
        {
            EvmBoard.Gpio = 0;
        }
        return EvmBoard.Gpio;
    }

    public int SetTargetIP(bool enableTCP, string targetIPAddress, ushort targetIPPort)
    {
        EvmBoard.TcpEnabled = enableTCP;
        EvmBoard.TargetIP = targetIPAddress;
        EvmBoard.TargetPort = targetIPPort;
        return initialised ? 1 : 0;
    }

    public void SetTargetSPI(bool enableSPI)
    {
        EvmBoard.SpiEnabled = enableSPI;
    }
}
