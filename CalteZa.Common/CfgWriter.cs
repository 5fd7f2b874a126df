using System;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Resources;
using System.IO;

namespace CalteZa.Common
{
  /// <summary>
  /// Emits script lines: "w &lt;addr&gt; &lt;reg&gt; &lt;data&gt;" for a full write, "&gt;
  /// &lt;data&gt;" for a continuation byte, "#" for comments. Book, page and register are cached so
  /// that book and page selects only go out when they change.
  /// </summary>
  public class CfgWriter
  {
    #region | Local Variables |

    /// <summary>
    /// -1 means nothing written yet, so the first book or page comparison always differs and a
    /// select is emitted.
    /// </summary>
    private int lastBookWritten = -1;
    private int lastPageWritten = -1;
    private int lastRegWritten = -1;
    bool AutoIncOn = false;
    bool useContuationChar = true;
    /// <summary>
    /// Cleared by the first book or page select. The auto-increment shortcuts in WriteBookByte and
    /// WritePageByte are never taken before that.
    /// </summary>
    bool FirstPass = true;
    /// <summary>
    /// Default slave address written as the first field of every "w" line.
    /// </summary>
    int slaveI2Caddress = 0x30;

    #endregion
    #region | Public Methods |

    /// <summary>
    /// Clear the state flags of which byte values are written and book and page
    /// </summary>
    public void Init()
    {
      // Call before each new script. Stale cached book and page values would otherwise suppress
      // the selects a fresh script needs.
      lastBookWritten = -1;
      lastPageWritten = -1;
      lastRegWritten = -1;
      FirstPass = true;
    }

    public void SetAutoIncFlag(bool auto)
    {
      AutoIncOn = auto;
    }

    public void SetUseContChar(bool use)
    {

      useContuationChar = use;
    }


    public int SetI2CSlaveAddr
    {
        get { return slaveI2Caddress; }

        set { slaveI2Caddress = value;  }
    }

    public string GetSectionName(Enums.AICMemorySelect type)
    {
      switch (type)
      {
        case Enums.AICMemorySelect.miniDSP_A_Coef:
          return "ADC COEFF";

        case Enums.AICMemorySelect.miniDSP_D_Coef:
          return "DAC COEFF";

        case Enums.AICMemorySelect.miniDSP_A_Instr:
          return "ADC INST";

        case Enums.AICMemorySelect.miniDSP_D_Instr:
          return "DAC INST";

        default:
          throw new ArgumentException("Section not implemented " + type);
      }
    }

    /// <summary>
    /// Write the i2c multi byte command associate with the given device 
    /// </summary>
    /// <param name="sw">The StringWriter that the cfg data is written to</param>
    /// <param name="device">Device that the memory is associated with</param>
    /// <param name="type">Memory section the address belongs to</param>
    /// <param name="addr">Address of the word within the memory section</param>
    /// <param name="data">Data to write to the register</param>
    /// <param name="lineComment">Comment to write on the same line as register data pairs.</param>
    public void WriteWord(StringWriter sw, Enums.DeviceType device, Enums.AICMemorySelect type, 
      int addr, int data, string lineComment)
    {
      int reg;
      int page;
      int book;

      MemorySupport ms = new MemorySupport();
      int memoryWidth = ms.GetMemoryWidth(device, type);
      int storeWidth = ms.GetMemoryStoreWidth(device, type);
      // The address within the section is split into book, page and first register. The word's
      // bytes then go to reg, reg+1 and so on, MSB first.
      ms.GetBookPageAndRegister(device, addr, type, out book, out page, out reg);

      //Only miniDSP Type C devices support a book register, write it out here 
      // if it has changed.
      if (Enums.IsMiniDSPTypeC(device))
      {
        // Other devices have no book register, so book is ignored for them.
        if (book != lastBookWritten)
        {
          WriteBookByte(sw, book);
        }
      }

      //only write the page register if it is different
      if (page != lastPageWritten)
      {
        WritePageByte(sw, page);
      }

      // An empty or null comment writes no comment line.
      if (lineComment != null && !lineComment.Equals(string.Empty))
      {
        sw.WriteLine("#    " + lineComment);
      }

      switch (memoryWidth)
      {
        case 16:
          sw.WriteLine(string.Format("#\t\t\t (Bit 15-8) ------------ MSB {0} No. {1}", GetSectionName(type), addr));
          // Consecutive registers let WriteLine turn the second byte into a "> " continuation when
          // the device supports multibyte writes.
          WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg, (data & 0xFF00) >> 8);
          sw.WriteLine(string.Format("#\t\t\t (Bit 7-0)"));
          WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 1, (data & 0xFF));
          break;
        case 20:
        case 24:
          // A 20 or 24 bit word stored in 32 bits is left-aligned. Bits 23-0 go to reg..reg+2 and
          // reg+3 gets zero. Example: 0x123456 writes 12 34 56 00.
          if (storeWidth == 32)
          {
            sw.WriteLine(string.Format("#\t\t\t (Bit 31-24) ------------ MSB {0} No. {1}", GetSectionName(type), addr));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg, (data & 0xFF0000) >> 16);
            sw.WriteLine(string.Format("#\t\t\t (Bit 23-16)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 1, (data & 0x00FF00) >> 8);
            sw.WriteLine(string.Format("#\t\t\t (Bit 15-8)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 2, (data & 0x0000FF));
            sw.WriteLine(string.Format("#\t\t\t (Bit 7-0)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 3, 0);
          }
          else
          {
            sw.WriteLine(string.Format("#\t\t\t (Bit  23-16) ------------ MSB {0} No. {1}", GetSectionName(type), addr));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg, (data & 0xFF0000) >> 16);
            sw.WriteLine(string.Format("#\t\t\t (Bit 15-8)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 1, (data & 0x00FF00) >> 8);
            sw.WriteLine(string.Format("#\t\t\t (Bit 7-0)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 2, (data & 0x0000FF));
          }
          break;
        case 25:
          // Only a 32-bit store is handled. For any other store width this writes nothing and
          // throws nothing.
          if (storeWidth == 32)
          {
            sw.WriteLine(string.Format("#\t\t\t (Bit 31-24) ------------ MSB {0} No. {1}", GetSectionName(type), addr));
            // The mask is a uint, so the shift stays unsigned and a negative data still yields a
            // byte 0x00-0xFF.
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg, (data & 0xFF000000) >> 24);
            sw.WriteLine(string.Format("#\t\t\t (Bit 23-16)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 1, (data & 0x00FF0000) >> 16);
            sw.WriteLine(string.Format("#\t\t\t (Bit 15-8)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 2, (data & 0x0000FF00) >> 8);
            sw.WriteLine(string.Format("#\t\t\t (Bit 7-0)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 3, (data & 0x000000FF));
          }
          break;
        case 32:
          if (storeWidth == 32)
          {
            sw.WriteLine(string.Format("#\t\t\t (Bit 31-24) ------------ MSB {0} No. {1}", GetSectionName(type), addr));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg, (data & 0xFF000000) >> 24);
            sw.WriteLine(string.Format("#\t\t\t (Bit 23-16)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 1, (data & 0x00FF0000) >> 16);
            sw.WriteLine(string.Format("#\t\t\t (Bit 15-8)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 2, (data & 0x0000FF00) >> 8);
            sw.WriteLine(string.Format("#\t\t\t (Bit 7-0)"));
            WriteLine(sw, ms.IsMultiByteI2CSupported(device), slaveI2Caddress, reg + 3, (data & 0x000000FF));
            // WriteLine has already set lastRegWritten to this value.
            lastRegWritten = reg + 3;
          }
          break;
        // Widths other than 16, 20, 24, 25 and 32 throw before any data byte is written. A book or
        // page select may already be in the stream.
        default:
          throw new ArgumentException(string.Format("Invalid memory width: {0}", memoryWidth));
      }
    }

    /// <summary>
    /// Write the i2c single byte command associate with the given device 
    /// </summary>
    /// <param name="sw">The StringWriter that the cfg data is written to</param>
    /// <param name="device">Device that the memory is associated with</param>
    /// <param name="book">Book address of the requested register</param>
    /// <param name="page">Page address of the requested register</param>
    /// <param name="reg">Register address of the requested register</param>
    /// <param name="data">Data to write to the register</param>
    /// <param name="lineComment">Comment to write on the same line as register data pairs.</param>
    public void  WriteByte(StringWriter sw, Enums.DeviceType device, int book, int page, int reg, int data, string lineComment)
    {
      if (Enums.IsMiniDSPTypeC(device))
      {
          if (book != lastBookWritten)
          {
              WriteBookByte(sw, book);
          }
      }
  

      //only write the page register if it is different
      if (page != lastPageWritten)
      {
        WritePageByte(sw, page);
      }

      {
        // Register 0 is the page register. A request for it is dropped entirely, and the cached
        // book and page are not updated in that case.
        if (reg != 0)
        {

          sw.WriteLine("#\t\t\t" + lineComment);
          // This always passes multibyte=true, so a byte to the register after the last one
          // written becomes a continuation line.
          WriteLine(sw, true, slaveI2Caddress, reg, data);
          lastBookWritten = book;
          lastPageWritten = page;
          lastRegWritten = reg;
        }
      }
    }

    /// <summary>
    /// The continuation form is only valid when reg directly follows the last register written. Any
    /// write to another register breaks the chain, because lastRegWritten is updated on every call.
    /// </summary>
    public void WriteLine(System.IO.StringWriter sw, bool multibyte, int address, int reg, long data)
    {
      {
        //Only write out the address byte at the beginning of a multibyte command and not for each byte as long no intervening single registers
        //are written.
        if (reg == (lastRegWritten + 1) && multibyte != false && useContuationChar == true)
        {
          sw.WriteLine(string.Format("> {0,2:x2}", data));
          lastRegWritten = reg;
          return;
        }
        
      }
      // Address, register and data are written as lowercase two-digit hex. Wider values print more
      // digits.
      sw.WriteLine(string.Format("w {0:x2} {1,2:x2} {2,2:x2}", address, reg, data));

      lastRegWritten = reg;
    }

    public void WriteAutoInc(System.IO.StringWriter sw, Enums.DeviceType device)
    {
      // This only turns auto-increment off. Nothing is written to sw.
      AutoIncOn = false;
    }
    #endregion

    #region | Private Methods |

    private void WriteBookByte(System.IO.StringWriter sw, int book)
    {
     
        sw.WriteLine(string.Format("#\t\t\t--------------------------------------------------------------- book {0} is selected", book));
        // Page 0 is selected first when the cached page is not already 0, including the -1 start
        // state. Register 0x7f is assumed to be reachable from there.
        if (lastPageWritten != 0)
        {
            sw.WriteLine(string.Format("w {0:x2} 00 {1,2:x2}", slaveI2Caddress, 0x0));
        }

      sw.WriteLine(string.Format("w {0:x2} 7f {1,2:x2}", slaveI2Caddress, book));
      // Register 127 was just written, so a following write to register 0 is not
      // continuation-eligible unless it follows 127.
      lastRegWritten = 127;

      // With auto-increment on after the first pass, a non-zero book is assumed to land on page 1
      // at register 7. The next WritePageByte or data write relies on this.
      if ((FirstPass == false) && (AutoIncOn) && (book != 0x00))
      {
        lastRegWritten = 0x7;
        lastPageWritten = 1;  //auto increment does not cross page boundary
      }
      else
      {
         lastRegWritten = 127;
          lastPageWritten = 0;
      }
      lastBookWritten = book;

      FirstPass = false;
    }

    private void WritePageByte(System.IO.StringWriter sw, int page)
    {
      // This matches the book-select shortcut. Right after a book write under auto-increment, no
      // page line is emitted and the cached page is simply set to the requested value, unless page
      // 0 is the cached page.
      if ((FirstPass == false) && (AutoIncOn) && (lastRegWritten == 127) && lastBookWritten != 0 && lastPageWritten != 0)
      {
          lastPageWritten = page;
          lastRegWritten = 0x7;

      }
      else
      {
        sw.WriteLine(string.Format("#\t\t\t--------------------------------------------------------------- page {0} is selected", page));
        sw.WriteLine(string.Format("w {0:x2} 00 {1,2:x2}", slaveI2Caddress, page));

        lastPageWritten = page;
        // Zero here means register 1 is the only one that could continue the chain. A write to
        // register 7 after a page select is always a full "w" line.
        lastRegWritten = 0;   //mini DSP algorithm upload interface reports error if register 7 is written without having used auto incremental
      }
      
      FirstPass = false;
    }


    #endregion

  }
}
