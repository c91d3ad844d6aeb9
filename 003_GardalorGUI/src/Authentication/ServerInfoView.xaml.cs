/*
 * Holds the code-behind for a server info control. It exposes a Header dependency property whose
 * default is a localized connect-to-server text, and it disposes its ServerInfoVm data context on
 * unload. The file also defines ServerUrlWithInfo, which pairs a server URL with a server name.
 */
using System.Windows;
using System.Windows.Controls;
using static Localization.Strings;

namespace Gardalor.GUI.Authentication
{
  /// <summary>
  /// Interaction logic for ServerInfoView.xaml
  /// </summary>
  public partial class ServerInfoView : UserControl
  {
    /// <summary>Header property.</summary>
    public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
      nameof(Header), typeof(string), typeof(ServerInfoView), new PropertyMetadata(Configurator.ConfigStorage.ConnectToserver));

    public ServerInfoView()
    {
      InitializeComponent();
    }

    /// <summary>Заголовок группы на панели представления.</summary>
    public string Header
    {
      get => (string)GetValue(HeaderProperty);
      set => SetValue(HeaderProperty, value);
    }

    /// <summary>
    /// Disposes the data context only when it is a ServerInfoVm; a null or other data context is
    /// ignored.
    /// </summary>
    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
      (DataContext as ServerInfoVm)?.Dispose();
    }
  }

  /// <summary>
  /// An immutable pair whose two fields are set once, in the constructor.
  /// </summary>
  public class ServerUrlWithInfo
  {
    public readonly string ServerUrl;
    public readonly string ServerName;

    public ServerUrlWithInfo(string serverUrl, string serverName)
    {
      ServerUrl = serverUrl;
      ServerName = serverName;
    }
  }
}
