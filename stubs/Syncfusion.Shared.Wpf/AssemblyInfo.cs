// Stand-in for the assembly attributes of Syncfusion.Shared.Wpf: the XAML's
// xmlns="http://schemas.syncfusion.com/wpf" reaches the editors of this assembly.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.syncfusion.com/wpf", "Syncfusion.Windows.Shared")]
