using System;
using System.Windows.Forms;

namespace CalteZa.Common
{
    /// <summary>
    /// Lets the user pick one of several connected adapters (listed by board type in cmbDevice);
    /// DeviceNumber is the index of the chosen one, 0 when the dialog is closed without a choice.
    /// </summary>
    public class DeviceSelect : Form
    {
        public ComboBox cmbDevice;
        private Button btnOK;

        public DeviceSelect()
        {
            InitializeComponent();
        }

        public int DeviceNumber
        {
            get { return (cmbDevice.SelectedIndex < 0) ? 0 : cmbDevice.SelectedIndex; }
        }

        private void InitializeComponent()
        {
            this.cmbDevice = new ComboBox();
            this.btnOK = new Button();
            this.SuspendLayout();
            this.cmbDevice.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbDevice.Location = new System.Drawing.Point(12, 12);
            this.cmbDevice.Size = new System.Drawing.Size(260, 21);
            this.btnOK.Text = "OK";
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(197, 45);
            this.AcceptButton = this.btnOK;
            this.ClientSize = new System.Drawing.Size(284, 80);
            this.Controls.Add(this.cmbDevice);
            this.Controls.Add(this.btnOK);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Select Device";
            this.ResumeLayout(false);
        }
    }
}
