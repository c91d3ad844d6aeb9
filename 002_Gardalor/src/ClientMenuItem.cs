/*
 * Abstract base for client menu entries. Subclasses supply the name, initialization with the
 * plugin tool set, click handling and disposal. Items start enabled.
 */
using System;

namespace Gardalor
{
  public abstract class ClientMenuItem : IDisposable
  {
    private bool isEnabled = true;
    public bool IsEnabled
    {
      get { return isEnabled; }
      set { isEnabled = value; }
    }

    protected ClientMenuItem() { }

    public abstract void Initialize(IPluginToolSet toolSet);
    public abstract String Name { get; }
    public abstract void OnClicked();            
    public abstract void Dispose();
  }
}
