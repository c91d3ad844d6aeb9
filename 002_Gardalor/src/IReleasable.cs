/*
 * Contract for raising or lowering an object's consumer count by a given amount.
 */
namespace Gardalor
{
  public interface IReleasable
  {
    void AddConsumers(int cnt);

    void DelConsumers(int cnt);
  }
}
