/*
 * Contract for a named stage that can be checked, saved or reinitialized.
 */
namespace Gardalor.GUI
{
  public interface IStage
  {
    string Name { get; }
    bool IsStageChecked { get; set; }

    void SaveChanges();
    void Reinitialize();
  }
}
