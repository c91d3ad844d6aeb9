using System;

namespace Gardalor.GUI
{
    public interface IClientConfigFilesProvider : IService
    {
        /// <summary>
        /// Возвращает путь к гуард-конфигу
        /// </summary>
        /// <param name="commonConfigId">Id текущего коммон-конфига</param>
        /// <returns>Путь к конфигурационному файлу</returns>
        string GetGuardConfigFilePath(Guid commonConfigId);

        /// <summary>
        /// Возвращает путь к конфигурационному файлу для настроек, сохраняющихся для пользователя локально на машине
        /// </summary>
        /// <param name="commonConfigId">Id текущего коммон-конфига</param>
        /// <returns>Путь к конфигурационному файлу</returns>
        string GetLocalConfigFilePath(Guid commonConfigId);

        /// <summary>
        /// Возвращает путь к файлу, в котором хранится сессия пользователя (новый формат)
        /// </summary>
        /// <param name="currentUserId">Id текущего пользователя</param>
        /// <param name="commonConfigId">Id текущего коммон-конфига</param>
        /// <param name="monitorNum">Номер монитора. Если равен Constants.NoMonitorNumber, то сессия не привязана к монитору</param>
        /// <returns>Путь к конфигурационному файлу</returns>
        string GetSessionNewFormatFilePath(Guid currentUserId, Guid commonConfigId, int monitorNum);

        /// <summary>
        /// Возвращает путь к файлу, в котором хранится сессия пользователя (старый формат, оставлен для поддержки предыдущих версий)
        /// </summary>
        /// <param name="commonConfigId">Id текущего коммон-конфига</param>
        /// <param name="monitorNum">Номер монитора. Если равен Constants.NoMonitorNumber, то сессия не привязана к монитору</param>
        /// <returns>Путь к конфигурационному файлу</returns>
        string GetSessionLegacyFormatFilePath(Guid commonConfigId, int monitorNum);

        /// <summary>
        /// Возвращает путь к файлу, в котором хранятся представления
        /// </summary>
        /// <param name="commonConfigId">Id текущего коммон-конфига</param>
        /// <param name="currentUserId">Id пользователя представления</param>
        /// <param name="monitorNum">Номер монитора. Если равен Constants.NoMonitorNumber, то представление не привязано к монитору</param>
        /// <returns>Путь к конфигурационному файлу</returns>
        string GetViewsFilePath(Guid commonConfigId, Guid currentUserId, int monitorNum);
    }
}
