namespace Gardalor.GUI
{
    /// <summary>Типы одежды.</summary>
    enum ClothesType
    {
        /// <summary>Низ одежды.</summary>
        Pants,

        /// <summary>Верх одежды.</summary>
        Shirt,
    }
}
