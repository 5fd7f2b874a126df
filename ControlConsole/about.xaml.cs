using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace ControlConsole
{
    /// <summary>
    /// Interaction logic for About.xaml
    /// </summary>
    public partial class About
    {
        public About()
        {
            this.InitializeComponent();
            
            // Insert code required on object creation below this point.
            Assembly assembly = typeof(About).Assembly;
            Version ver = assembly.GetName().Version;
            
            String text = null;
            // Concatenating onto a null string acts like starting from an empty one.
            text += String.Format("Copyright (c) 2005-2013 Northwind Systems. All rights reserved. Version {0}.{1}",
                                  ver.Major, ver.Minor);
            text += String.Format(" revision {0}",  ver.Revision);
            
            labelVersion.Text = text;
        }
    }
}
