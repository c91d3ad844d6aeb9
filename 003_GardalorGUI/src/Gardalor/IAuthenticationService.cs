using Macroscop;

namespace Gardalor
{
    /// <summary>
    /// Интерфейс <see cref="AuthenticationProvider"/> в зависимости от текущих реализаций провайдеров конфигураций доступов.
    /// </summary>
    public interface IAuthenticationService
    {
        /// <summary>
        /// Возможна ли повторная авторизация при помощи <see cref="Authenticate(AuthorizationChecker, AuthorizationParams)"/>
        /// </summary>
        bool IsReloginAvailable { get; }
        /// <summary>
        /// Учетные данные пользователя, под которыми выполнена текущая авторизация.
        /// </summary>
        global::UserCredentials Credentials { get; }
        /// <summary>
        /// Авторизация на сервере.
        /// Повторный вызов метода невозможен если <see cref="IsReloginAvailable"/> имеет значение <value>false</value>
        /// </summary>
        /// <param name="authorizationChecker">Значение от 0 до 5, определяющее, является ли клиент авторизационный или операторским:
        /// 0 - клиент является авторизационным,
        /// 1 - клиент является операторским и открывается в обычном режиме,
        /// 2 - клиент является операторским и открывается в режиме свернутого окна,
        /// 3 - клиент является операторским и открывается в полноэкранном режиме,
        /// 4 - клиент является операторским и открывается в мультимониторном режиме,
        /// 5 - клиент является операторским и открывается в режиме набора экранов.</param>
        /// <param name="authorizationParams">Параметры авторизации.</param>
        bool Authenticate(AuthorizationChecker authorizationChecker, AuthorizationParams authorizationParams);
    }
}
