using Gardalor.Analysis;

namespace CommonTools.Indexing
{
    /// <summary>
    /// Команда модулю индексации: найти объекты класса <see cref="ObjectType"/> на картинке (RGB, 3 байта на точку).
    /// </summary>
    public class FindObjectsCommand
    {
        public FindObjectsCommand(PossibleClasses objectType, int width, int height, byte[] image, int stride)
        {
            ObjectType = objectType;
            Width = width;
            Height = height;
            Image = image;
            Stride = stride;
        }

        public PossibleClasses ObjectType { get; }

        public int Width { get; }

        public int Height { get; }

        public byte[] Image { get; }

        public int Stride { get; }
    }
}
