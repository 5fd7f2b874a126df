using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using CalteZa.Common;
using CalteZa.Gde;

namespace ControlConsole
{
    /// <summary>
    /// The "Registers" tab: the registers of the target's .CCREG list (book 0, page 0), one row per
    /// register byte with its hex value and its eight bits. Refresh (its button, the "Refresh" tab
    /// call the popups send, a connect) reads them from the device the list names; a value typed
    /// in (Enter) or a bit clicked writes the register.
    /// </summary>
    public partial class RegistersTab : UserControl, IUserTabControl
    {
        private RegList regList;
        private RegisterData regData;

        public RegistersTab()
        {
            InitializeComponent();
        }

        #region IUserTabControl Members

        public string InstanceName { get; set; }

        public bool InitializeInstance(string deviceName, string folderName, string dllPath, PopUpGUIManager guiManager, IPropertyAccess pAccess)
        {
            // The name SelectTab("Registers") and SendCallToTab("Registers", ...) look for.
            InstanceName = "Registers";

            // The tab sits in the Common folder, the target folder beside it. Only a target whose
            // folder holds a .CCREG gets the tab; the first list found is the one shown.
            string targetDir = Path.Combine(Path.GetDirectoryName(dllPath), "..", folderName);
            string[] files = Directory.Exists(targetDir) ? Directory.GetFiles(targetDir, "*.CCREG") : new string[0];
            if (files.Length == 0 || (regList = RegList.Load(files[0])) == null)
            {
                return false;
            }

            regData = new RegisterData();
            int row = 0;
            foreach (RegisterDes reg in regList.Regs.Values)
            {
                for (int i = 0; i < reg.Bytes.Count; i++)
                {
                    byte value = reg.Bytes[i].RegValue[0];
                    char[] bits = Convert.ToString(value, 2).PadLeft(8, '0').ToCharArray();
                    BitData[] bit = new BitData[8];
                    for (int b = 0; b < 8; b++)
                    {
                        bit[b] = new BitData(bits[b], Brushes.White, string.Format("Bit {0}", 7 - b), false);
                    }

                    // Every bit is readable and writable: the list gives no masks.
                    regData.AddBookPageData(0, 0, row,
                        new RowData(reg.regAddr, bits, "11111111".ToCharArray(), "11111111".ToCharArray(), "00000000".ToCharArray(), i, reg.Bytes.Count, 0, value),
                        new GridViewData(string.Format("0x{0:X2}", reg.regAddr), reg.Name, value, string.Format("0x{0:X2}", value),
                            bit[0], bit[1], bit[2], bit[3], bit[4], bit[5], bit[6], bit[7], i, reg.Bytes.Count, Brushes.White, Brushes.Black));
                    row++;
                }
            }

            ShowRows();
            return true;
        }

        public string[] GetMenuItems()
        {
            return null;
        }

        public void MenuItemCall(string menuItemName)
        {
        }

        public void TabCall(string call, ref object value)
        {
            if (call == "Refresh")
            {
                ReadRegisters();
            }
        }

        public void OnTabsLoaded()
        {
        }

        public bool CanConnect(ref string error)
        {
            return true;
        }

        public void OnConnectionChanged(string mode, bool isConnected)
        {
            if (isConnected)
            {
                ReadRegisters();
            }
        }

        public void OnConnectionCompleted()
        {
        }

        #endregion

        /// <summary>
        /// The II2C of the device the list names; null when it doesn't answer.
        /// </summary>
        private II2CHandler DeviceI2C()
        {
            II2CHandler i2c = new II2CHandler { I2C = ConfigFactory.GetII2C(Enums.USBTypeFromString(regList.USBType), (byte)regList.DefaultI2C, regList.DeviceType) };
            if (i2c.I2C == null || i2c.I2C.DeviceConnect() != I2CStatus.Success)
            {
                return null;
            }

            return i2c;
        }

        private void ReadRegisters()
        {
            II2CHandler i2c = DeviceI2C();
            if (i2c == null)
            {
                return;
            }

            for (int row = 0; row < regData.GetPageCount(0, 0); row++)
            {
                // A register is read whole at the row of its first byte, and its bytes fill its rows.
                if (regData.GetByteNumber(0, 0, row) != 0)
                {
                    continue;
                }

                int count = regData.GetByteCount(0, 0, row);
                byte[] data = new byte[count];
                if (i2c.I2CRead(0, (byte)regData.GetAddress(0, 0, row), count, ref data) == I2CStatus.Success)
                {
                    for (int i = 0; i < count; i++)
                    {
                        regData.SetBits(0, 0, row + i, Convert.ToString(data[i], 2).PadLeft(8, '0').ToCharArray());
                    }
                }
            }

            ShowRows();
        }

        private void WriteRegister(int row)
        {
            int first = row - regData.GetByteNumber(0, 0, row);
            int count = regData.GetByteCount(0, 0, row);
            byte[] data = new byte[count];
            for (int i = 0; i < count; i++)
            {
                data[i] = regData.GetIntValue(0, 0, first + i);
            }

            II2CHandler i2c = DeviceI2C();
            if (i2c != null)
            {
                i2c.I2CWrite(0, (byte)regData.GetAddress(0, 0, row), count, data);
            }
        }

        /// <summary>
        /// Builds the rows: address, name, hex value and bits 7 to 0 (each red where it differs from
        /// the list's value).
        /// </summary>
        private void ShowRows()
        {
            rowPanel.Children.Clear();
            StackPanel header = new StackPanel { Orientation = Orientation.Horizontal };
            header.Children.Add(new TextBlock { Text = "Address", Width = 60 });
            header.Children.Add(new TextBlock { Text = "Name", Width = 340 });
            header.Children.Add(new TextBlock { Text = "Value", Width = 60 });
            for (int b = 7; b >= 0; b--)
            {
                header.Children.Add(new TextBlock { Text = b.ToString(), Width = 32 });
            }
            rowPanel.Children.Add(header);

            for (int row = 0; row < regData.GetPageCount(0, 0); row++)
            {
                GridViewData gv = regData.GetGridViewData(0, 0, row);
                char[] write = regData.GetWriteBits(0, 0, row);
                int thisRow = row;
                StackPanel line = new StackPanel { Orientation = Orientation.Horizontal, Background = gv.Background };
                line.Children.Add(new TextBlock { Text = gv.Address, Width = 60, Foreground = gv.Foreground });
                line.Children.Add(new TextBlock { Text = gv.Name, Width = 340, Foreground = gv.Foreground });

                TextBox value = new TextBox { Text = gv.HexValue, Width = 56, Margin = new Thickness(0, 0, 4, 0), Foreground = gv.HexTexColor };
                value.KeyDown += (sender, e) =>
                {
                    byte typed;
                    if (e.Key == Key.Enter && byte.TryParse(value.Text.Replace("0x", "").Replace("0X", ""), System.Globalization.NumberStyles.HexNumber, null, out typed))
                    {
                        regData.SetBits(0, 0, thisRow, Convert.ToString(typed, 2).PadLeft(8, '0').ToCharArray());
                        WriteRegister(thisRow);
                        ShowRows();
                    }
                };
                line.Children.Add(value);

                BitData[] bits = { gv.Bit7, gv.Bit6, gv.Bit5, gv.Bit4, gv.Bit3, gv.Bit2, gv.Bit1, gv.Bit0 };
                for (int b = 7; b >= 0; b--)
                {
                    int thisBit = b;
                    BitData bit = bits[7 - b];
                    // The bit shows its value, red when it differs from the list's value.
                    CheckBox box = new CheckBox { Width = 32, Content = bit.BitValue, IsChecked = bit.BitValue == '1', IsEnabled = write[7 - b] == '1', ToolTip = bit.BitTip, Background = bit.BitColor, Foreground = bit.BitTexColor };
                    box.Click += (sender, e) =>
                    {
                        regData.SetBit(0, 0, thisRow, thisBit, box.IsChecked == true ? '1' : '0');
                        WriteRegister(thisRow);
                        ShowRows();
                    };
                    line.Children.Add(box);
                }

                rowPanel.Children.Add(line);
            }
        }

        private void BtnRefreshClick(object sender, RoutedEventArgs e)
        {
            ReadRegisters();
        }
    }
}
