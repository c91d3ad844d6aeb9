using System;

namespace Gardalor.GUI.InputControllers
{
    internal static class InputControllerSensivityHelper
    {
        public static double Recalc(double axisValue, double sensivity)
        {
            double res;
            if (sensivity >= 1)
                res = axisValue * sensivity;
            else
            {
                //level - число делений от нуля до axisValue, которое будет в итоге.
                double level = (int)(5 * sensivity + 3);

                res = Math.Round(axisValue * level) / level;
            }

            //Обрезка значения для предотвращения выжирания бита для типа представления числа - byte
            if (res < -1)
                res = -1;
            else if (res > 1)
                res = 1;
            return res;
        }
    }
}
