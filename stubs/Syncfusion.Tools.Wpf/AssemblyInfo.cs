// Stand-in for the assembly attributes of Syncfusion.Tools.Wpf: the XAML's
// xmlns="http://schemas.syncfusion.com/wpf" reaches the windows and controls of this assembly.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Tools.Controls")]
