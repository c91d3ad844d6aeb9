using System.Collections.Generic;

namespace Gardalor
{
  /// <summary>
  /// Интерфейс контроллера дискретных (цифровых)входов/выходов
  /// </summary>
  public interface IDigitalOutputsController
  {
    void Reinitialization();

    void CleanUp();

    /// <summary>
    /// Получает возможности дискретных входов/выходов.
    /// </summary>
    /// <returns></returns>
    IOCapabilities GetCapabilities();

    /// <summary>
    /// Устанавливает состояние порта ввода/вывода - включен, выключен
    /// </summary>
    /// <param name="portId">Индекс порта</param>
    /// <param name="value">Состояние порта</param>
    void SetOutput(int portId, int value);

    /// <summary>
    /// Выдает импульсы на порт ввода/вывода
    /// </summary>
    /// <param name="portId">Индекс порта</param>
    /// <param name="pulses">Массив импульсов</param>
    void SetOutput(int portId, DigitalImpulse[] pulses);

    /// <summary>
    /// Получает состояния всех выходов видеокамеры.
    /// </summary>
    /// <returns>Состояния выходов. Если камера не поддерживает получение состояний выходов или не поддерживает цифровые выходы, то функция должна возвращать null</returns>
    List<int> GetOutputsStates();
  }

  /// <summary>
  /// Возможности дискретных входов/выходов
  /// </summary>
  public struct IOCapabilities
  {
    /// <summary>
    /// Количество входов. 0 - дискретные входы не поддерживаются
    /// </summary>
    public int InputsCount;

    /// <summary>
    /// Количество выходов. 0 - дискретные выходы не поддерживаются
    /// </summary>
    public int OutputsCount;

    /// <summary>
    /// Поддержка импульсного режима
    /// </summary>
    public bool ImpulseModeSupports;

    /// <summary>
    /// Поддержка получения состояний выходов.
    /// </summary>
    public bool OutputsStatesRequestSupported;
  }
}
