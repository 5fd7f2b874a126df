/*
 * Lets the user pick a speaker response file and an optional target response, runs autoEQ to
 * generate biquad filter lines, and writes those coefficients with per-filter hex addresses into
 * the component's properties through propAccess. Settings for each component name live in the
 * static ExtendedPropertiesCollection, so reopening the form for the same component restores file
 * paths, addresses, filter count, normalization and the last filter text. The constructor restores
 * that state and points autoEQ at the right input files. Load fills the filter-count combo and the
 * sampling rate. The Browse buttons load response data, Draw runs the autoEQ dialog and fills the
 * text box, and Write parses that text and pushes the properties inside a BeginUpdate/EndUpdate
 * pair.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using CalteZa.Gde;

namespace AutoEq_ns
{
    public partial class AutoEQGUIForm : Syncfusion.Windows.Forms.Tools.RibbonForm
    {
        /// <summary>
        /// The constructor appends these names to autoEQ.CurrentDirectory to build the
        /// communication file paths. Because they are constants, every component's response objects
        /// get the same paths.
        /// </summary>
        private const string targetCommFile = @"AutoEQTargetComm.tmp";
        private const string speakerCommFile = @"AutoEQSpeakerComm.csv";
        private string componentName = "";
        private CalteZa.Gde.IPropertyAccess propAccess;
        private int numberOfFilters;
        /// <summary>
        /// Guard for the normalization handler: the constructor clears it while restoring the saved
        /// check state, so that restoring does not also call WriteToCommFile from the handler.
        /// </summary>
        private bool writeOnNormalizationChecked = true;
        private AutoEQPropertiesDescriptor extendedProperties;

        /// <summary>
        /// Keyed by component name and shared by every instance of the form for the life of the
        /// process. The shown code only adds entries and never removes them.
        /// </summary>
        public static Dictionary<string, AutoEQPropertiesDescriptor> ExtendedPropertiesCollection = new Dictionary<string, AutoEQPropertiesDescriptor>();

        private AutoEQ autoEQ;
        private SpeakerResponse speakerResponseData;
        private TargetResponse targetResponseData;
        /// <summary>
        /// Write only proceeds when this is true. It is set after a successful Draw, or in the
        /// constructor when earlier filter text was restored.
        /// </summary>
        private bool filterGenerated;

        /// <summary>
        /// Index i holds the controls for filter i+1 and is filled by InitializeReferences. Since
        /// both arrays have 7 slots, numberOfFilters must not exceed 7 or the loops over them go
        /// out of range.
        /// </summary>
        TextBox[] filterAddr = new TextBox[7];
        Label[] filterAddrLabel = new Label[7];

        public AutoEQGUIForm(string componentName, IPropertyAccess propAccess, int numberOfFilters)
        {
            // InitializeReferences must run after InitializeComponent, because it copies
            // references to controls that only exist once the designer code has created them.
            InitializeComponent();
            InitializeReferences();
            this.componentName = componentName;
            this.propAccess = propAccess;
            this.numberOfFilters = numberOfFilters;

            autoEQ = new AutoEQ();
            autoEQ.OutputByteFormat = AutoEQ.BytesFormat.TwentyBytes;

            // On the first open for a component, a descriptor is built with address arrays sized
            // to this numberOfFilters and filled from the component's properties. Later opens
            // reuse it, keeping the arrays from that first call.
            if (!ExtendedPropertiesCollection.TryGetValue(componentName, out extendedProperties))
            {
                extendedProperties = new AutoEQPropertiesDescriptor();
                extendedProperties.FiltersDefaultAddress = new string[numberOfFilters];
                extendedProperties.FiltersAddress = new string[numberOfFilters];
                extendedProperties.NumberOfSelectedFilters = numberOfFilters;
                InitializeExtendedPropertiesFiltersAddress();

                extendedProperties.SpeakerResponseData = new SpeakerResponse(this, autoEQ.CurrentDirectory + speakerCommFile);
                extendedProperties.TargetResponseData = new TargetResponse(this, autoEQ.CurrentDirectory + targetCommFile);

                ExtendedPropertiesCollection.Add(componentName, extendedProperties);
            }

            speakerResponseData = extendedProperties.SpeakerResponseData;
            targetResponseData = extendedProperties.TargetResponseData;

            // Must come after extendedProperties is resolved, since it reads the stored addresses
            // from it.
            SetFiltersAddress(numberOfFilters);

            if (extendedProperties.NormalizeSpeakerResponse)
            {
                writeOnNormalizationChecked = false;
                normalize1KHzCheckBox.CheckState = CheckState.Checked;
                writeOnNormalizationChecked = true;
            }

            // store speaker response data in speaker communication file
            if (extendedProperties.SpeakerResponseFile != string.Empty)
            {
                // An ASR file is handed to autoEQ as it is, so nothing is written. For other
                // formats the stored data is rewritten to the communication file with the saved
                // normalization. If that write fails, the file path and filter text are cleared so
                // Draw stays disabled.
                if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
                {
                    speakerResponseTextBox.Text = extendedProperties.SpeakerResponseFile;
                    drawButton.Enabled = true;
                }
                else
                {
                    if (speakerResponseData.WriteToCommFile(extendedProperties.NormalizeSpeakerResponse))
                    {
                        speakerResponseTextBox.Text = extendedProperties.SpeakerResponseFile;
                        drawButton.Enabled = true;
                    }
                    else
                    {
                        extendedProperties.SpeakerResponseFile = string.Empty;
                        drawButton.Enabled = false;
                        extendedProperties.FiltersRawData = string.Empty;
                    }
                }
            }
            else
            {
                drawButton.Enabled = false;
                extendedProperties.FiltersRawData = string.Empty;
            }
            
            if (extendedProperties.TargetResponseFile != string.Empty)
            {
                targetResponseTextBox.Text = extendedProperties.TargetResponseFile;
            }
            
            // autoEQ reads the original file for ASR and the communication file otherwise. The
            // normalization checkbox is only enabled in the second case, because only that path is
            // rewritten when it changes.
            if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
            {
                autoEQ.SpeakerResponseFile = extendedProperties.SpeakerResponseFile;
                autoEQ.SpeakerResponseFileFormat = SpeakerResponseFileFormat.ASR;
                normalize1KHzCheckBox.Enabled = false;
            }
            else
            {
                autoEQ.SpeakerResponseFile = speakerResponseData.CommunicationFile;
                autoEQ.SpeakerResponseFileFormat = SpeakerResponseFileFormat.CSV;
                normalize1KHzCheckBox.Enabled = true;
            }
            autoEQ.TargetResponseFile = targetResponseData.CommunicationFile;

            // Restores the filter text saved by FormClosing, which lets Write run again without
            // redrawing.
            if (extendedProperties.FiltersRawData != string.Empty)
            {
                filtersTextBox.Text = extendedProperties.FiltersRawData;
                filterGenerated = true;
                writeButton.Enabled = true;
                filtersTextBox.Enabled = true;
            }
            else
            {
                filterGenerated = false;
                writeButton.Enabled = false;
                filtersTextBox.Enabled = false;
            }

            // initialize file dialogs
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = false;

            saveFileDialog.Title = "Save Target Response File";
            saveFileDialog.Filter = "Target Response File (*.csv)|*.csv";
            saveFileDialog.DefaultExt = "csv";
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.FileName = "";
        }

        private void InitializeReferences()
        {
            filterAddr[0] = filter1AddrTextBox;
            filterAddr[1] = filter2AddrTextBox;
            filterAddr[2] = filter3AddrTextBox;
            filterAddr[3] = filter4AddrTextBox;
            filterAddr[4] = filter5AddrTextBox;
            filterAddr[5] = filter6AddrTextBox;
            filterAddr[6] = filter7AddrTextBox;

            filterAddrLabel[0] = filter1AddrLabel;
            filterAddrLabel[1] = filter2AddrLabel;
            filterAddrLabel[2] = filter3AddrLabel;
            filterAddrLabel[3] = filter4AddrLabel;
            filterAddrLabel[4] = filter5AddrLabel;
            filterAddrLabel[5] = filter6AddrLabel;
            filterAddrLabel[6] = filter7AddrLabel;
        }

        /// <summary>
        /// Falls back to 48000 when the model's SamplingRate converts to zero or a negative number.
        /// For example, a value that converts to 0 yields 48000.
        /// </summary>
        int GetSamplingRate()
        {
            string strSamplingRate = propAccess.GetPropertyValue("Model", "SamplingRate");
            int samplingRate = SamplingRateConverter.ToInt32(strSamplingRate);
            return samplingRate <= 0 ? 48000 : samplingRate;
        }

        /// <summary>
        /// startFilter and numOfFilters are 1-based and inclusive. For example, (3, 5, false)
        /// disables the controls at indices 2 to 4. When startFilter exceeds numOfFilters the loop
        /// does nothing, as happens when every filter is selected.
        /// </summary>
        private void EnableFilters(int startFilter, int numOfFilters, bool enable)
        {
            for (int i=startFilter-1; i<numOfFilters; i++)
            {
                filterAddr[i].Enabled = enable;
                filterAddrLabel[i].Enabled = enable;
            }
        }

        private void ShowFilters(int startFilter, int numOfFilters, bool visible)
        {
            for (int i=startFilter-1; i<numOfFilters; i++)
            {
                filterAddr[i].Visible = visible;
                filterAddrLabel[i].Visible = visible;
            }
        }

        /// <summary>
        /// Keeps three copies of one address in step: autoEQ's, the descriptor's (which outlives
        /// the form), and the text box.
        /// </summary>
        private void ChangeFilterAddress(int filterNumber, string address)
        {
            int filterIndex = filterNumber - 1;
            autoEQ.SetHexAddress(filterIndex, address);
            extendedProperties.FiltersAddress[filterIndex] = address;
            filterAddr[filterIndex].Text = address;
        }

        /// <summary>
        /// Reads I2CAddress1..n from the component as decimal strings and stores them as uppercase
        /// hex in both the default and the current arrays. The default copy is what the reset
        /// button restores.
        /// </summary>
        private void InitializeExtendedPropertiesFiltersAddress()
        {
            for (int i=1; i<=numberOfFilters; i++)
            {
                string address = propAccess.GetPropertyValue(componentName, "I2CAddress" + i);
                address = Util.ConvertDecToHexString(address).ToUpper();
                extendedProperties.FiltersDefaultAddress[i - 1] = address;
                extendedProperties.FiltersAddress[i - 1] = address;
            }
        }

        private void SetFiltersDefaultAddress(int numOfFilters)
        {
            // Goes through ChangeFilterAddress, so autoEQ, the descriptor and the text boxes are
            // all reset together.
            for (int i=1; i<=numOfFilters; i++)
            {
                ChangeFilterAddress(i, extendedProperties.FiltersDefaultAddress[i - 1]);
            }
        }

        private void SetFiltersAddress(int numOfFilters)
        {
            // Pushes the stored addresses to autoEQ and the text boxes only, because the
            // descriptor is already the source of these values.
            for (int i = 0; i < numOfFilters; i++)
            {
                string address = extendedProperties.FiltersAddress[i];
                autoEQ.SetHexAddress(i, address);
                filterAddr[i].Text = address;
            }
        }

        /// <summary>
        /// Items are the strings "1" to numberOfFilters. Setting SelectedIndex raises
        /// SelectedIndexChanged, which enables the first N address rows, disables the rest and
        /// stores N.
        /// </summary>
        private void AutoEQGUIForm_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < numberOfFilters; i++)
            {
                numFiltersComboBox.Items.Add((i + 1).ToString());
            }

            numFiltersComboBox.SelectedIndex = extendedProperties.NumberOfSelectedFilters - 1; 
            ShowFilters(1, numberOfFilters, true);

            autoEQ.SamplingRate = GetSamplingRate();
        }

        /// <summary>
        /// The lowercased extension picks the reader, and any other extension leaves success false
        /// and shows the error box. An .asr file is only marked as ASR and not read here. CSV and
        /// XLS data go on to the communication file, after which fileFormat is reported as CSV for
        /// both.
        /// </summary>
        private bool ReadSpeakerResponseFile(string path, ref SpeakerResponseFileFormat fileFormat)
        {
            bool success = false;

            string ext = Path.GetExtension(path).ToLower();
            if (ext == ".csv")
            {
                success = speakerResponseData.ReadFromCsvFile(path);
            }
            else if (ext == ".xls")
            {
                List<SpeakerCurvePoint> retData = speakerResponseData.Read(path);
                if (retData != null)
                {
                    speakerResponseData.CurvePoints = retData;
                    success = true;
                }
            }
            else if (ext == ".asr")
            {
                fileFormat = SpeakerResponseFileFormat.ASR;
                success = true;
            }

            if (success && fileFormat != SpeakerResponseFileFormat.ASR)
            {
                success = speakerResponseData.WriteToCommFile(extendedProperties.NormalizeSpeakerResponse);
                fileFormat = SpeakerResponseFileFormat.CSV;
            }

            if (!success)
            {
                MessageBox.Show(this, "Failed load speaker response file. The file's data may not in correct format.", this.Text+" [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return success;
        }

        private void browseSpeakerButton_Click(object sender, EventArgs e)
        {
            // Starts as CSV so that ReadSpeakerResponseFile only changes it for ASR. If reading
            // fails, the return leaves the stored path, format and autoEQ settings unchanged.
            SpeakerResponseFileFormat fileFormat = SpeakerResponseFileFormat.CSV;

            openFileDialog.Title = "Select Speaker Response File";
            openFileDialog.Filter = "Speaker Response File [CSV] (*.csv)|*.csv|Speaker Response File [XLS] (*.xls)|*.xls|Speaker Response File [ASR] (*.asr)|*.asr";
            openFileDialog.DefaultExt = "csv";
            openFileDialog.FileName = "";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (!ReadSpeakerResponseFile(openFileDialog.FileName, ref fileFormat))
                {
                    return;
                }

                extendedProperties.SpeakerResponseFile = openFileDialog.FileName;
                extendedProperties.SpeakerResponseFileFormat = fileFormat;
                speakerResponseTextBox.Text = openFileDialog.FileName;
                autoEQ.SpeakerResponseFileFormat = fileFormat;

                drawButton.Enabled = true;

                if (extendedProperties.SpeakerResponseFileFormat == SpeakerResponseFileFormat.ASR)
                {
                    autoEQ.SpeakerResponseFile = openFileDialog.FileName;
                    normalize1KHzCheckBox.Enabled = false;
                }
                else
                {
                    autoEQ.SpeakerResponseFile = speakerResponseData.CommunicationFile;
                    normalize1KHzCheckBox.Enabled = true;
                }
            }
        }

        private void browseTargetButton_Click(object sender, EventArgs e)
        {
            openFileDialog.Title = "Select Target Response File";
            openFileDialog.Filter = "Target Response File (*.csv)|*.csv";
            openFileDialog.FileName = "";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The path is stored only if reading succeeds. A failed read leaves the previous
                // target file in place and shows no message from here.
                if (targetResponseData.ReadFromCsvFile(openFileDialog.FileName))
                {
                    extendedProperties.TargetResponseFile = openFileDialog.FileName;
                    targetResponseTextBox.Text = extendedProperties.TargetResponseFile;
                }
            }
        }

        private void resetTargetButton_Click(object sender, EventArgs e)
        {
            // Clears both the stored path and the curve parameters, so the next Draw sends reset
            // parameters rather than the old file's.
            extendedProperties.TargetResponseFile = "";
            targetResponseTextBox.Text = "";
            targetResponseData.ResetCurveParams();
        }

        private void drawButton_Click(object sender, EventArgs e)
        {
            targetResponseData.SendCurveParams();
            filtersTextBox.Text = "";
            if (autoEQ.ShowDialog())
            {
                StringReader sr = new StringReader(autoEQ.RawData);
                for (int i = 1; i <= extendedProperties.NumberOfSelectedFilters; i++)
                {
                    filtersTextBox.AppendText(sr.ReadLine() + Environment.NewLine);
                }
                sr.Close();
                filterGenerated = true;
                writeButton.Enabled = true;
                filtersTextBox.Enabled = true;
                targetResponseData.ReceiveCurveParams();
            }
        }

        /// <summary>
        /// The text box content is what gets parsed, so the written coefficients follow the current
        /// filter count. Any exception from parsing, conversion or property access ends up in the
        /// single error box below.
        /// </summary>
        private void writeButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (filterGenerated && filtersTextBox.Text != string.Empty)
                {
                    autoEQ.RawData = filtersTextBox.Text;
                    autoEQ.ParseRawData(extendedProperties.NumberOfSelectedFilters);

                    propAccess.BeginUpdate();
                    try
                    {
                        // Write to I2C properties
                        for (int i=1; i<=extendedProperties.NumberOfSelectedFilters; i++)         
                        {
                            // Each selected filter gets its address converted from hex back to
                            // decimal, its write switch turned On, and columns 0 to 4 of its
                            // parsed row as B0, B1, B2, A1 and A2.
                            propAccess.SetPropertyValue(componentName, "I2CAddress"+i, Util.ConvertHexToDecString(filterAddr[i-1].Text));
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_I2C_Write", "On");
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_B0", autoEQ.GetData(i-1, 0));
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_B1", autoEQ.GetData(i-1, 1));
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_B2", autoEQ.GetData(i-1, 2));
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_A1", autoEQ.GetData(i-1, 3));
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_A2", autoEQ.GetData(i-1, 4));
                        }
                        // Filters beyond the selected count are switched Off but keep their
                        // earlier coefficients and addresses. For example, with 7 filters and 4
                        // selected, Inst5 to Inst7 are turned Off.
                        for (int i = extendedProperties.NumberOfSelectedFilters + 1; i <= numberOfFilters; i++)
                        {
                            propAccess.SetPropertyValue(componentName, "Inst" + i + "_I2C_Write", "Off");
                        }
                    }
                    finally
                    {
                        // In finally, so a failing SetPropertyValue still closes the update before
                        // the catch reports the error.
                        propAccess.EndUpdate();
                    }

                    MessageBox.Show(this, "Filters have been written to the property successfully.", this.Text, MessageBoxButtons.OK);
                }
                else
                {
                    MessageBox.Show(this, "Generated Filters box is empty.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            catch (Exception)
            {
                MessageBox.Show(this, "Failed to write filters to the property. The format may have been modified incorrectly.", this.Text+" [Error]", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void AutoEQGUIForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // An empty box is not saved, so earlier raw data in the descriptor survives a close
            // with nothing generated.
            if (filtersTextBox.Text != string.Empty)
            {
                extendedProperties.FiltersRawData = filtersTextBox.Text;
            }
        }

        private void saveTargetButton_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if (targetResponseData.WriteToCsvFile(saveFileDialog.FileName))
                {
                    MessageBox.Show(this, "Target response data have been saved successfully.", this.Text, MessageBoxButtons.OK);
                }
            }
        }

        private void normalize1KHzCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The choice is always stored. The communication file is rewritten only when the guard
            // allows it and a speaker file has been chosen.
            extendedProperties.NormalizeSpeakerResponse = (normalize1KHzCheckBox.CheckState == CheckState.Checked);
            if (writeOnNormalizationChecked && speakerResponseTextBox.Text != string.Empty)
            {
                speakerResponseData.WriteToCommFile(extendedProperties.NormalizeSpeakerResponse);
            }
        }

        private void numFiltersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The combo index is zero-based. For example, with 7 filters, index 2 enables rows 1
            // to 3, disables rows 4 to 7 and stores 3 as the selected count.
            EnableFilters(1, numFiltersComboBox.SelectedIndex + 1, true);
            EnableFilters(numFiltersComboBox.SelectedIndex + 2, numberOfFilters, false);
            extendedProperties.NumberOfSelectedFilters = numFiltersComboBox.SelectedIndex + 1;
        }

        private void resetFiltersAddrButton_Click(object sender, EventArgs e)
        {
            // Resets the addresses of every filter, including rows that are currently disabled.
            SetFiltersDefaultAddress(numberOfFilters);
        }

        /// <summary>
        /// Accepts 0 to 9, a to f and A to F, so the key filter below can allow only hex digits.
        /// </summary>
        private static bool ValidateHexChar(int ch)
        {
            if ((ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))
            {
                return true;
            }
            else if (ch >= '0' && ch <= '9')
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Backspace and dot pass through unchanged, hex digits are uppercased to match the stored
        /// form, and any other key is dropped by marking it handled. The designer's MaxLength of 2
        /// caps the length.
        /// </summary>
        private void filtersAddrTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Do nothing if backspacing or dot
            if (e.KeyChar == '\b' || e.KeyChar == '.')
            {
            }
            else if (ValidateHexChar(e.KeyChar))
            {
                e.KeyChar = char.ToUpper(e.KeyChar);
            }
            else
            {
                e.Handled = true;
            }
        }

        private void filtersAddrTextBox_Leave(object sender, EventArgs e)
        {
            TextBox textBox = (TextBox)sender;
            // Tag holds the filter number "1" to "7", set in the designer, which maps the box back
            // to its 1-based filter.
            int filterNumber = int.Parse((string)textBox.Tag);

            if (textBox.Text == string.Empty)
            {
                // An empty address is not accepted: the user is told and focus goes back to the
                // box, leaving the previous stored address unchanged.
                MessageBox.Show(this, "Filter address must be set.", this.Text, MessageBoxButtons.OK);
                textBox.Focus();
            }
            else
            {
                ChangeFilterAddress(filterNumber, textBox.Text);
            }
        }
    }
}
