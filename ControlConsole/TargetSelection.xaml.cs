/*
 * Presents the target folders found under the application-data TargetLibrary directory and turns
 * the user's choice into a new ControlConsoleGUI.MainForm.PrimarySetup. FillDgvTargetList fills
 * three parallel collections in the same order: dirList, folderNameList and the grid rows. A
 * selected row index therefore picks the matching folder path and name. The user can open a target
 * by button or double-click, unpack a .ppc archive into the library, reopen a recent .ccdef entry,
 * or browse for a .ccdef file. Each path offers to save unsaved work first. Closing without any
 * setup falls back to the Common folder.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Syncfusion.Windows.Tools.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ControlConsole
{
    public partial class TargetSelection
    {
        #region Private Members

        /// <summary>
        /// Set by FillDgvTargetList before it checks whether the directory exists, and used by
        /// BtnUnpackClick as the extraction destination. It is therefore only filled once the
        /// Loaded handler has run.
        /// </summary>
        private string targetSelectionDir;
        /// <summary>
        /// Full folder paths, index-aligned with folderNameList and the rows of dgvTargetList.
        /// </summary>
        private readonly List<string> dirList;
        private readonly List<string> folderNameList;
        private readonly FastZip fz;
        /// <summary>
        /// Recent-files model bound to recentview. BtnOpenFileClick appends to it, and
        /// OpenDocumentExecute re-sorts it.
        /// </summary>
        public MRUData mrudata;

        #endregion

        #region Constructor

        public TargetSelection(MRUData mru)
        {
            InitializeComponent();
            folderNameList = new List<string>();
            dirList = new List<string>();
            fz = new FastZip();
            // Loaded populates the list. Closing runs on every close, including the Close calls in
            // the open handlers, and guarantees a fallback setup.
            Loaded += TargetSelectionLoaded;
            Closing += CancelEventHandler;
            mrudata = mru;
            recentview.DataContext = mrudata;
            // Stays disabled until BtnSelectFileClick has picked a file.
            btnOpenFile.IsEnabled = false;
        }
        #endregion

        #region Events

        private void TargetSelectionLoaded(object sender, EventArgs e)
        {
            FillDgvTargetList();
        }

        /// <summary>
        /// Runs only when no setup is loaded yet. It installs a default setup pointing at
        /// TargetLibrary\Common and returns DialogResult true, so closing the window without a
        /// choice still leaves a usable setup.
        /// </summary>
        private void CancelEventHandler(object sender, CancelEventArgs e)
        {
            if (ControlConsoleGUI.MainForm.PrimarySetup == null)
            {
                ControlConsoleGUI.MainForm.PrimarySetup = new ControlConsoleSetup()
                {
                    TargetDLLPath = Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), @"TargetLibrary\Common"),
                    FolderName = "Common",
                    DeviceName = "DefaultSetup"
                };
                DialogResult = true;
            }
        }

        private void FillDgvTargetList()
        {
            targetSelectionDir = Path.Combine(ControlConsoleStaticHelper.GetAppDataProject(), @"TargetLibrary");
            if (!Directory.Exists(targetSelectionDir))
                return;
            dirList.Clear();
            folderNameList.Clear();
            dgvTargetList.Items.Clear();
            // Each subfolder becomes a row unless it is Common or lacks a DefaultSetup.ccdef file.
            var files = Directory.GetDirectories(targetSelectionDir);
            foreach (var file in files)
            {
                var di = new DirectoryInfo(file);
                if (di.Name == "Common")
                    continue;
                if (!File.Exists(Path.Combine(di.FullName, "DefaultSetup.ccdef")))
                    continue;

                var deviceName = "";
                var productType = string.Empty;
                try
                {
                    CCDEFStructure ccdef = null;
                    var success = ControlConsoleSetup.DeserializeSetupXML(Path.Combine(di.FullName.ToString(), "DefaultSetup.ccdef"), ref ccdef);
                    // A folder whose file fails to deserialize is skipped. A folder whose read
                    // throws is still listed, with an empty device name, after the error is
                    // printed.
                    if (!success)
                    {
                        continue;
                    }
                    deviceName = ccdef.DeviceName;
                    productType = ccdef.ProductType;
                }
                catch (Exception exception)
                {
                    ControlConsoleGUI.MainForm.PrintOutputError(string.Format("Failed to read DefaultSetup.ccdef. {0}", exception.Message));
                }
                dirList.Add(di.FullName);
                folderNameList.Add(di.Name);
                // A folder "X" whose DeviceName is empty shows as "X". A device named "Dev" with
                // ProductType "internal" shows as "Dev  ** Beta Release **", because the
                // comparison ignores case.
                var showName = (string.IsNullOrEmpty(deviceName)) ? di.Name : deviceName;
                if (productType.ToUpper() == "INTERNAL")
                {
                    showName += "  ** Beta Release **";
                }
                dgvTargetList.Items.Add(showName);

            }
        }

        private void BtnOpenClick(object sender, EventArgs e)
        {
            if (dgvTargetList.SelectedIndex >= 0)
            {
                // Asks to save when the current setup has never been saved to a file or has
                // changes. Yes aborts if saving fails, No discards the changes, and Cancel keeps
                // the window open.
                if (ControlConsoleGUI.MainForm.PrimarySetup != null && (!ControlConsoleGUI.MainForm.PrimarySetup.HasFileName || ControlConsoleGUI.MainForm.PrimarySetup.Modified))
                {
                    MessageBoxResult result = MessageBox.Show("You have not saved your current setup. Do you want to save?", "PurePath Console", MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Question);

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            if (!ControlConsoleGUI.MainForm.SaveSetupXML())
                            {
                                return;
                            }
                            break;
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                    }
                }
                ControlConsoleGUI.MainForm.ClosePopupGuis();
                // The selected index reads the parallel lists. DeviceName comes from the displayed
                // row text, so any beta suffix becomes part of the name.
                ControlConsoleGUI.MainForm.PrimarySetup = new ControlConsoleSetup()
                                                          {
                                                              TargetDLLPath = dirList[dgvTargetList.SelectedIndex],
                                                              FolderName = folderNameList[dgvTargetList.SelectedIndex],
                                                              DeviceName = dgvTargetList.SelectedItem.ToString()
                                                          };
                DialogResult = true;
                Close();
            }
            else
            {
                MessageBox.Show("Your did not make a selection. Please Select one target.", "Target Selection Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
            }
        }

        private void BtnCancelClick(object sender, EventArgs e)
        {
            ControlConsoleGUI.MainForm.ClosePopupGuis();
            // True only when no setup exists. The Closing handler then supplies the Common
            // default, so the caller still gets a setup.
            DialogResult = ControlConsoleGUI.MainForm.PrimarySetup == null;
            Close();
        }

        /// <summary>
        /// Follows the same flow as BtnOpenClick, but an empty selection is ignored without a
        /// message.
        /// </summary>
        private void DgvTargetListMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (dgvTargetList.SelectedIndex >= 0)
            {
                if (ControlConsoleGUI.MainForm.PrimarySetup != null &&
                    (!ControlConsoleGUI.MainForm.PrimarySetup.HasFileName || ControlConsoleGUI.MainForm.PrimarySetup.Modified))
                {
                    MessageBoxResult result = MessageBox.Show("You have not saved your current setup. Do you want to save?", "PurePath Console", MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Question);

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            if (!ControlConsoleGUI.MainForm.SaveSetupXML())
                            {
                                return;
                            }
                            break;
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                    }
                }
                ControlConsoleGUI.MainForm.ClosePopupGuis();
                ControlConsoleGUI.MainForm.PrimarySetup = new ControlConsoleSetup()
                {
                    TargetDLLPath = dirList[dgvTargetList.SelectedIndex],
                    FolderName = folderNameList[dgvTargetList.SelectedIndex],
                    DeviceName = dgvTargetList.SelectedItem.ToString()
                };
                DialogResult = true;
                Close();
            }
        }

        private void BtnUnpackClick(object sender, RoutedEventArgs e)
        {
            var target = new OpenFileDialog
            {
                Filter = "Compressed File (*.ppc)|*.ppc",
                DefaultExt = @"PPC",
                Title = @"Select a target ppc file to be unpacked into PurePath Console."
            };

            var dlg = target.ShowDialog(this);
            // ShowDialog returns a nullable bool, and only an explicit true continues.
            if (dlg != true || dlg == null) return;
            
            //unpacking starts

            if (dlg.Value)
                fz.ExtractZip(target.FileName, targetSelectionDir, null);
            // Rescans the library so that extracted folders containing a DefaultSetup.ccdef appear
            // as rows.
            FillDgvTargetList();
        }

        private void DgvTargetListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Enables Open on any selection change, including one triggered while the list is
            // being refilled.
            btnOpen.IsEnabled = true;
        }

        private void OpenDocumentExecute(object sender, ExecutedRoutedEventArgs e)
        {
            // Command handler for a recent-file entry. The sender is expected to be this window,
            // and the parameter is the clicked MRUFolderdetails entry, whose Description holds the
            // path.
            var selectionWindow = sender as TargetSelection;
            // Gets the sender Window.
            var data = e.Parameter as MRUFolderdetails;
            // Gets the parameter which holds the details of the selected file.
            if (data.Description.EndsWith(".ccdef"))
            {
                // Only entries ending in .ccdef are opened. Any other entry just closes the
                // window.
                if (ControlConsoleGUI.MainForm.PrimarySetup != null && (!ControlConsoleGUI.MainForm.PrimarySetup.HasFileName || ControlConsoleGUI.MainForm.PrimarySetup.Modified))
                {
                    MessageBoxResult result = MessageBox.Show("You have not saved your current setup. Do you want to save?", "PurePath Console", MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Question);

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            if (!ControlConsoleGUI.MainForm.SaveSetupXML())
                            {
                                return;
                            }
                            break;
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                    }
                }
                ControlConsoleGUI.MainForm.OpenFile(data.Description);
                // Stamps the entry with the current time and re-sorts the collection, so the
                // reopened file's place in the recent view reflects it.
                data.DateModified = DateTime.Now;
                selectionWindow.recentview.File.SortCollection();
            }
            // False marks that a file was opened rather than a target chosen, and this also
            // applies when nothing was opened.
            DialogResult = false;
            Close();

        }

        #endregion

        private void BtnSelectFileClick(object sender, RoutedEventArgs e)
        {
            var selectDialog = new OpenFileDialog
            {
                Filter = "PurePath Console Default Setup files (*.ccdef)|*.ccdef",
                DefaultExt = "CCDEF",
                Title = "Path of the file to be imported"
            };
            var dlg = selectDialog.ShowDialog(this);
            // On success the chosen path is shown, and the Open File button is enabled.
            if (dlg == true)
            {
                txtFile.Text = selectDialog.FileName;
                btnOpenFile.IsEnabled = true;
            }
        }

        private void BtnOpenFileClick(object sender, RoutedEventArgs e)
        {
            // Does nothing if the path box is empty or the file no longer exists.
            if (!string.IsNullOrEmpty(txtFile.Text) && File.Exists(txtFile.Text))
            {
                if (ControlConsoleGUI.MainForm.PrimarySetup != null && (!ControlConsoleGUI.MainForm.PrimarySetup.HasFileName || ControlConsoleGUI.MainForm.PrimarySetup.Modified))
                {
                    MessageBoxResult result = MessageBox.Show("You have not saved your current setup. Do you want to save?", "PurePath Console", MessageBoxButton.YesNoCancel,
                        MessageBoxImage.Question);

                    switch (result)
                    {
                        case MessageBoxResult.Yes:
                            if (!ControlConsoleGUI.MainForm.SaveSetupXML())
                            {
                                return;
                            }
                            break;
                        case MessageBoxResult.No:
                            break;
                        case MessageBoxResult.Cancel:
                            return;
                    }
                }
                ControlConsoleGUI.MainForm.OpenFile(txtFile.Text);
                // Records the file in the recent list with its file name for display and the full
                // path in Description, which OpenDocumentExecute later opens.
                mrudata.Files.Add(new MRUFolderdetails() { Name = Path.GetFileName(txtFile.Text), Description = txtFile.Text });
                DialogResult = false;
                Close();
            }
        }
    }
}
