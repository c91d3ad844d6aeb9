/*
 * Contract for building a tree of items and saving the checked ones.
 */
namespace Gardalor.GUI
{
  using System.Collections.Generic;

  public interface ITreeBuilder
  {
    List<SimpleTreeItem> CreateTree();
    void SaveChanges( List<SimpleTreeItem>checkedItems );
  }

}
