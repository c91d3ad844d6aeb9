namespace Gardalor
{
  /// <summary>
  /// Цифровой выход видеокамеры
  /// </summary>
  public class DigitalImpulse
  {
    /// <summary>
    /// Уровень сигнала 
    /// </summary>
    public int Level;

    /// <summary>
    /// Длительность сигнала в ms. 
    /// </summary>
    public int Duration;
  }
}
