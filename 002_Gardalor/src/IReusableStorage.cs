namespace Gardalor
{
  public interface IReusableStorage<T>
  {
    /// <summary>
    /// Создаем(извлекаем) буфер данных. 
    /// </summary>
    /// <param name="size">Размер буфера</param>
    /// <returns>Возвращает созданный буфер данных</returns>
    T[] AcquireData(int size);

    /// <summary>
    /// Освобождаем буфер данных.
    /// </summary>
    /// <param name="array">Буфер данных</param>
    void ReleaseData(T[] array);
  }
}
