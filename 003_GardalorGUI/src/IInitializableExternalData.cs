/*
 * Signals through ExternalDataInitialized that external data have been initialized.
 */
using System;

namespace Gardalor.GUI
{
    public interface IInitializableExternalData
    {
        event Action ExternalDataInitialized;
    }
}
