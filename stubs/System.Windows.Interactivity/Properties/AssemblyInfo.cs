// Stand-in for the System.Windows.Interactivity library: maps its XAML namespace URI to the
// System.Windows.Interactivity namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/expression/2010/interactivity", "System.Windows.Interactivity")]
