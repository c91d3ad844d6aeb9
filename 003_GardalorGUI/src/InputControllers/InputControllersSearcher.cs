/*
 * Queries every input controller service in parallel and merges their devices into one list. Among
 * devices sharing an Id, the axis controller service keeps only names starting with "axis", and
 * other services keep only names that don't.
 */
namespace Gardalor.GUI.InputControllers
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Threading.Tasks;
  using Gardalor.InputControllers;

  public static class InputControllersSearcher
  {
    public static Guid DirectInputServiceId = new Guid("38AD65F2-B2EC-465B-ADF9-98FC0A4C8461");
    public static Guid AxisControllerServiceId = new Guid("F0F2B142-FEF7-4862-951B-DAAA269C8EB9");

    public static async Task<List<IInputController>> FindUniqueInputControllersAsync(IEnumerable<IInputControllerService> controllerServices, bool runningOnMainMonitor = true)
    {
      // Task.WhenAll starts every FindDevicesAsync call together, and a fault in any one of them
      // faults the whole await.
      IEnumerable<IInputController>[] controllersWithDuplicates = await Task.WhenAll(controllerServices.Select(service => service.FindDevicesAsync(runningOnMainMonitor))).ConfigureAwait(false);

      return FilterOutDuplicateAxisControllers(controllersWithDuplicates.SelectMany(controllers => controllers));
    }

    private static List<IInputController> FilterOutDuplicateAxisControllers(IEnumerable<IInputController> controllersWithAxisDuplicates)
    {
      var results = new List<IInputController>(controllersWithAxisDuplicates);

      // GroupBy reads all of results when the loop starts, so the removals inside the loop do not
      // disturb the grouping.
      var controllersGroupedById = results.GroupBy(inputController => inputController.Id);

      // Only Ids reported more than once are examined, and single devices are always kept.
      foreach (var controllersWithSameId in controllersGroupedById.Select(controllersWithSameId => controllersWithSameId.ToArray()).
        Where(controllersWithSameId => controllersWithSameId.Length > 1))
      {
        foreach (var inputController in controllersWithSameId)
        {
          bool isAxis = inputController.Name.StartsWith("axis", StringComparison.InvariantCultureIgnoreCase);
          var thisControllerServiceHasPrecenceWhenControllersCollide = inputController.ServiceId == AxisControllerServiceId;
          
          // Example: if "Axis 1" comes from both the axis service and the DirectInput service, the
          // DirectInput copy is removed and the axis copy stays.
          if (!isAxis && thisControllerServiceHasPrecenceWhenControllersCollide)
          {
            results.Remove(inputController);
          }

          if (isAxis && !thisControllerServiceHasPrecenceWhenControllersCollide)
          {
            results.Remove(inputController);
          }
        }
      }

      return results;
    }
  }
}
