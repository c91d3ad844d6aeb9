using System.Windows.Media;
using Gardalor.Config;

namespace Gardalor.GUI
{
    public static class ViewerTransformationCalculator
    {
        /// <summary>
        /// Поворот изображения ячейки вокруг его центра на угол режима поворота канала.
        /// </summary>
        public static TransformGroup GetRotateTransform(RotationModes rotationMode, Int32Size containerSize, Int32Size renderSize)
        {
            var transformGroup = new TransformGroup();
            double angle;
            switch (rotationMode)
            {
                case RotationModes.Mode90:
                    angle = 90;
                    break;
                case RotationModes.Mode180:
                    angle = 180;
                    break;
                case RotationModes.Mode270:
                    angle = 270;
                    break;
                default:
                    return transformGroup;
            }
            transformGroup.Children.Add(new RotateTransform(angle, renderSize.Width * 0.5, renderSize.Height * 0.5));
            return transformGroup;
        }
    }
}
