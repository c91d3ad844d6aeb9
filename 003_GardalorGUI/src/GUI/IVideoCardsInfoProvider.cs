using System.Collections.Generic;

namespace Gardalor.GUI
{
    public interface IVideoCardsInfoProvider
    {
        List<string> GetVideoCardsNamesWithIncorrectVersionDriver();
    }
}
