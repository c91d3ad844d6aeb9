using System;
using System.Windows.Controls;
using Gardalor.RealTimeFrameProviding;

namespace Gardalor.GUI
{
  public abstract class RTVisualiser
  {
    /// <summary>
    /// Ассоциированная панель для визуализатора
    /// </summary>
    protected IDrawingPanel drawingPanel;
    /// <summary>
    /// Ассоциированный контейнер для контролов визуализатора
    /// </summary>
    protected Panel controlsContrainer;
    /// <summary>
    /// Ссылка на набор инструментов для плагина
    /// </summary>
    protected IPluginToolSet pluginToolset;

    public RegisterChannelMenuItemHandler RegisterChannelMenuItem;    

    public abstract void ProcessEvent(Guid channelId, RawChannelEvent chEv, bool isAlarm);

    public abstract void Clear();
    /// <summary>
    /// Инициализация объекта визуализатора
    /// </summary>
    /// <param name="Id"></param>
    /// <param name="pluginToolset"></param>
    /// <param name="drawingPanel"></param>
    /// <param name="controlsContrainer"></param>
    public virtual void Initialize(Guid Id, IPluginToolSet pluginToolset, IDrawingPanel drawingPanel, Panel controlsContrainer)
    {
      this.pluginToolset = pluginToolset;
      this.drawingPanel = drawingPanel;
      this.controlsContrainer = controlsContrainer;
    }

    /// <summary>
    /// Освободить ресурсы
    /// </summary>
    public virtual void Release()
    {
      drawingPanel = null;
      controlsContrainer = null;
      pluginToolset = null;
      RegisterChannelMenuItem = null;
    }
    protected RTVisualiser() { }
  }
}
