/*
 * Holds the result of a request for a URL: whether the server answered and the Uri it gave, which
 * may be null. Both fields are readonly and set once in the constructor.
 */
namespace Gardalor.GUI
{
    using System;

    public class GetSauUrlResponse
    {
        #region Fields

        /// <summary>Получилось ли соединиться с сервером?</summary>
        public readonly bool ServerAvailable;
        public readonly Uri? SauUrl;

        #endregion

        #region Constructors and Destructors

        public GetSauUrlResponse(bool serverAvailable, Uri? sauUrl)
        {
            this.ServerAvailable = serverAvailable;
            this.SauUrl = sauUrl;
        }

        #endregion
    }
}
