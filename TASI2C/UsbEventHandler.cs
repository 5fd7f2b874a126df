using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace CalteZa.Common
{
    public class UsbEventHandler : Form
    {

        private IContainer components;

        // Required by the Windows Form Designer

        public UsbEventHandler()
        {
            InitializeComponent();
        }

        // Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            // components is null when the UsbHid constructor is used, because only the
            // parameterless constructor calls InitializeComponent.
            if (disposing && components != default)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            Text = "EventHandler";
        }


        private UsbHid mUsbHid;  // pointer to calling class

        // constructor
        public UsbEventHandler(UsbHid usbHid)
        {
            mUsbHid = usbHid;  // points to calling class
        }

        // override the WndProc function to handle the device change event
        protected override void WndProc(ref Message m)
        {
            // If OnDeviceChange throws, base.WndProc is skipped for that message; every exception
            // is reported here and never leaves WndProc.
            try
            {
                // Only device-change notices go to the USB HID layer.
                if (m.Msg == Win32.WM_DEVICECHANGE)
                {
                    mUsbHid.OnDeviceChange(m);
                }

                // allow the base form's message processor to also receive the message
                base.WndProc(ref m);
            }
            catch (Exception ex)
            {
                UsbHid.HandleException("WndProc", ex);
            }
        }
    }
}
