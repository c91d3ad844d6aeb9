using System.Drawing;

namespace Gardalor
{
  /// <summary>
  /// Комманды PTZ
  /// </summary>
  public interface IPtzController
  {
    /// <summary>
    /// Вызывается в случае Reset ОС камеры. Следует сбросить любое состояние базового объекта.
    /// </summary>
    void Reinitialization();

    /// <summary>
    /// Освободить ресурсы. Отключить контроллер.
    /// </summary>
    void CleanUp();

    /// <summary>
    /// Возможности контроллера PTZ
    /// </summary>
    /// <returns></returns>
    PtzCapabilities GetCapabilities();

    /// <summary>
    /// Возвращает массив имен пресетов, доступных камере.
    /// Если не поддерживается, возвращает null.
    /// /// </summary>
    string[] GetPresetsNames();

    /// <summary>
    /// Установка позиции по имени пресета..
    /// </summary>
    /// <param name="presetIndex">Индекс пресета</param>
    void SetPresetPosition(int presetIndex);
    
    /// <summary>
    /// 25.  Установка позиции камеры в "домашнюю" позицию. Если не поддерживается, функция ничего не делает.
    /// </summary>
    void MoveToHome();

    /// <summary>
    /// Остановка камеры PTZ. Если не поддерживается, функция ничего не делает.
    /// </summary>
    void Stop();

    /// <summary>
    /// Меняет позицию камеры на заданные смещения по горизонтали и вертикали. Если не поддерживается, функция ничего не делает.
    /// </summary>
    /// <param name="panSpeed">Смещение по горизонтали.</param>
    /// <param name="tiltSpeed">Смещение по вертикали.</param>
    void StepMove(int panSpeed, int tiltSpeed);

    /// <summary>
    /// Меняет позицию камеры на смещения по горизонтали и вертикали. Если не поддерживается, функция ничего не делает.
    /// </summary>
    /// <param name="panSpeed">Смещение по горизонтали.</param>
    /// <param name="tiltSpeed">Смещение по вертикали.</param>
    void ContiniousMove(int panSpeed, int tiltSpeed);

    void StepZoomIn(int step);

    void StepZoomOut(int step);

    void ContiniousZoomIn(int speed);

    void ContiniousZoomOut(int speed);

    /// <summary>
    /// Получение максимального значения кратности zoom. Если тип камеры не поддерживает zoom, функция возвращает 0.
    /// </summary>
    double GetMaxZoomFactor();

    /// <summary>
    /// Получает текущее значение кратности zoom. Если тип камеры не поддерживает zoom, функция возвращает 0.
    /// </summary>
    double GetCurrentZoomFactor();

    void SetZoomFactor(double factor);

    /// <summary>
    /// Увеличивает zoom. Если не поддерживается, функция ничего не делает.
    /// </summary>
    void ZoomTele();

    /// <summary>
    /// Уменьшает zoom. Если не поддерживается, функция ничего не делает.
    /// </summary>    
    void ZoomWide();

    /// <summary>
    /// Доворот камеры в точку с указанными координатами. Если не поддерживается, функция ничего не делает.
    /// </summary>
    /// <param name="point">Точка в системе координат экрана</param>
    /// <param name="frameSize">Размер картинки</param>
    void MoveTo(Point point, Size frameSize);

    /// <summary>
    /// Show rectangle
    /// </summary>
    /// <param name="rect"></param>
    /// <param name="frameSize"></param>
    void ShowRect(Rectangle rect, Size frameSize);

    /// <summary>
    /// Set auto focus
    /// </summary>
    void SetAutoFocus();

    /// <summary>
    /// Фокус стал дальше
    /// </summary>
    /// <param name="step"></param>
    void FocusFar(int step);

    /// <summary>
    /// Фокус стал ближе
    /// </summary>
    /// <param name="step"></param>
    void FocusNear(int step);

    /// <summary>
    /// Фокус стал дальше заданное количество раз
    /// </summary>
    /// <param name="speed"></param>
    void ContiniousFocusFar(int speed);

    /// <summary>
    /// Фокус стал ближе заданное количество раз
    /// </summary>
    /// <param name="speed"></param>
    void ContiniousFocusNear(int speed);

    /// <summary>
    /// Set auto iris
    /// </summary>
    void SetAutoIris();

    void IrisOpen(int step);

    void IrisClose(int step);

    void ContiniousIrisOpen(int speed);

    void ContiniousIrisClose(int speed);

    //============= ИНФРАКРАСНЫЙ ПОДСВЕТ =============

    /// <summary>
    /// Включает инфракрасный подсвет
    /// </summary>
    void TurnOnInfraredLight();

    /// <summary>
    /// Выключает инфракрасный подсвет
    /// </summary>
    void TurnOffInfraredLight();

    //============= СТЕКЛООЧИСТИТЕЛЬ =============

    /// <summary>
    /// Включает дворники
    /// </summary>
    void TurnOnWiper();

    /// <summary>
    /// Выключает дворники
    /// </summary>
    void TurnOffWiper();

    /// <summary>
    /// Запускает стиральный мотор
    /// </summary>
    void RunWasher();
  }
}
