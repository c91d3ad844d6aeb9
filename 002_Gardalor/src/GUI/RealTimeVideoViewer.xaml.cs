/*
 * Hosts a real-time video viewer that the constructor creates by reflection from GUI.dll in the
 * executable's folder, and passes Play on to it.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Controls;

namespace Gardalor.GUI
{
  public partial class RealTimeVideoViewer : UserControl
  {
    private IRtVideoViewer _rtviewer;

    public RealTimeVideoViewer()
    {
      InitializeComponent();
      LoadRtViewerFromDll();
    }

    void LoadRtViewerFromDll()
    {
      string pluginFolder = System.Windows.Forms.Application.ExecutablePath;
      string dllName = Path.Combine(Path.GetDirectoryName(pluginFolder), "GUI.dll");
      string baseTypeName = typeof(IRtVideoViewer).ToString();

      // LoadFrom throws if GUI.dll is missing or cannot load, and then the control's constructor
      // fails as well.
      Assembly asm = Assembly.LoadFrom(dllName);
      var typesBag = asm.GetTypes();
      Type interfaceType;

      foreach (Type type in typesBag)
      {
        // Takes the first non-abstract type that has an interface with IRtVideoViewer's full name.
        // That type needs a public parameterless constructor for CreateInstance.
        interfaceType = type.GetInterface(baseTypeName);
        if ((interfaceType != null) && (type.IsAbstract == false))
        {
          _rtviewer = Activator.CreateInstance(type) as IRtVideoViewer;
          if (_rtviewer == null)
            break;
          _rtviewer.SetFillMode();
          break;
        }
      }
      // The viewer is shown only if it is a UserControl. NaN width and height plus Stretch
      // alignment let it fill this control.
      UserControl uc = _rtviewer as UserControl;
      if (uc == null)
        return;
      uc.Width = double.NaN;
      uc.Height = double.NaN;
      uc.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      uc.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
      AddChild(uc);
    }

    /// <summary>
    /// Показывает видео с указанной камеры. Если указанная камера еще не инициализирована, функция вызывает её инициализацию.
    /// </summary>
    /// <param name="channelId">Идентификатор камеры.</param>
    public void Play(Guid channelId)
    {
      // Needs a viewer from the constructor; if none was created, _rtviewer is null and this call
      // throws.
      _rtviewer.SwitchToChannel(channelId);
    }
  }
}
