using System;

namespace Gardalor.Tour
{
    /// <summary>
    /// Тур поворотной камеры.
    /// </summary>
    public class PtzTour
    {
        public Guid Id { get; set; }

        public string Name { get; set; }
    }
}
