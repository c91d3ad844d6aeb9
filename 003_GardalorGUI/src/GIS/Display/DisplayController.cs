/*
 * Works out, off the UI thread, which map overlay items should be added and which removed for the
 * current view centre and zoom. The visible frame is a rectangle around the centre whose size
 * comes from DisplaySettings and doubles for every zoom level below 18. Items from the full set
 * that fall in the frame are kept, and below zoom 18 items lying close together are merged into
 * group items. The result is then compared by overlay item guid against what is already displayed.
 * The caller's list of displayed items is changed during that comparison and handed back as the
 * delete list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Gardalor.Gis;
using Gardalor.GUI.Gis.Display;

namespace Gardalor.GUI.GIS.Display
{
    public class DisplayController
    {
        /// <summary>
        /// The token goes to Task.Run as well as to the work. Cancelling before the task starts
        /// gives a cancelled task, while cancelling during the work gives a normal DisplayResult
        /// holding whatever was gathered so far.
        /// </summary>
        public Task<DisplayResult> FindObjectsToDisplayAsync(List<OverlayItemModel> displayingObjects, 
                                                             List<OverlayItemModel> allObjects, 
                                                             WorldPoint currentPoint, 
                                                             int currentZoom, 
                                                             CancellationToken cancellationToken)
        {
            return Task.Run(() => this.FindObjectsToDisplay(displayingObjects, allObjects, currentPoint, currentZoom, 
                cancellationToken), cancellationToken);
        }

        private DisplayResult FindObjectsToDisplay(List<OverlayItemModel> displayingObjects, 
                                                   List<OverlayItemModel> allObjects, 
                                                   WorldPoint currentPoint, 
                                                   int currentZoom, 
                                                   CancellationToken cancellationToken)
        {
            // The scale factor is 2^(18 - zoom): 1 at zoom 18 and 4 at zoom 16. At zoom 16 one
            // monitor spans 0.0015*4 = 0.006 degrees latitude and 0.0035*4 = 0.014 longitude. The
            // frame then reaches two monitors each way from the centre, 0.012 and 0.028.
            var magicCof = DisplaySettings.GetMagicCof(currentZoom);
            var oneMonitorWidthLat = DisplaySettings.MonitorWidthLat * magicCof;
            var oneMonitorHeightLng = DisplaySettings.MonitorHeightLng * magicCof;
            var halfFrameWidthLat = oneMonitorWidthLat * DisplaySettings.DisplayMonitorCount;
            var halfFrameHeightLng = oneMonitorHeightLng * DisplaySettings.DisplayMonitorCount;
            // The first point is the low corner and the second the high corner, and
            // NeedDisplayObject relies on that order.
            var displayFirstPoint = new WorldPoint((currentPoint.Latitude - halfFrameWidthLat), (currentPoint.Longtitude - halfFrameHeightLng));
            var displaySecondPoint = new WorldPoint((currentPoint.Latitude + halfFrameWidthLat), (currentPoint.Longtitude + halfFrameHeightLng));

            var localResult = new DisplayResult();
            try
            {
                var objectsToDisplay = this.GetObjectsToDisplay(allObjects, displayFirstPoint, displaySecondPoint, cancellationToken);
                if (currentZoom < 18)
                {
                    objectsToDisplay = this.GroupingObjects(objectsToDisplay, oneMonitorWidthLat, oneMonitorHeightLng, 
                        cancellationToken);
                }
                // Only displayed items inside the frame can be matched. Displayed items outside it
                // are never removed from displayingObjects, so they end up in the delete list.
                var currentObjectsToDisplay = this.GetObjectsToDisplay(displayingObjects, displayFirstPoint, displaySecondPoint, 
                    cancellationToken);
                
                //пробегаемся по всем объектам, которые нужно отобразить и формируем список объектов которые надо отображать
                foreach (var groupingObject in objectsToDisplay)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    //проверяем наличие к списке объектов к отображению, если объекта нету, то его надо добавить
                    var objectToDelete =
                        currentObjectsToDisplay.FirstOrDefault(
                            o => o.GetOverlayItemGuid() == groupingObject.GetOverlayItemGuid());
                    if (objectToDelete == null)
                    {
                        localResult.ObjectsToCreate.Add(groupingObject);
                    }
                    else
                    {
                        //если объект есть, то будем его удалять из списка объектов, которые необходимо удалить
                        //см. дальше
                        currentObjectsToDisplay.Remove(objectToDelete);
                        // Removing the match from displayingObjects itself is what leaves only
                        // stale items in that list for the delete set below. This changes the
                        // caller's list.
                        displayingObjects.Remove(objectToDelete);
                    }
                }

                //объекты, которые лежат в этом списке надо удалить
                localResult.ObjectsToDelete = displayingObjects;
            }
            catch (OperationCanceledException)
            {
            }

            // On cancellation ObjectsToDelete keeps whatever value DisplayResult was created with,
            // and ObjectsToCreate may be only partly filled.
            return localResult;
        }

        private List<OverlayItemModel> GetObjectsToDisplay(IEnumerable<OverlayItemModel> allObjects, 
                                                         WorldPoint displayFirstPoint, WorldPoint displaySecondPoint,  
                                                         CancellationToken cancellationToken)
        {
            var objectsToDisplay = new List<OverlayItemModel>();
            foreach (var baseObject in allObjects)
            {
                cancellationToken.ThrowIfCancellationRequested();

                if (NeedDisplayObject(baseObject.GetWorldPoint(), displayFirstPoint, displaySecondPoint))
                {
                    objectsToDisplay.Add(baseObject);
                }
            }
            return objectsToDisplay;
        }

        /// <summary>
        /// This is greedy clustering. Each item not yet used becomes a seed, and every later unused
        /// item within 30% of one monitor of the seed on both axes joins its group; at zoom 16 that
        /// is 0.0018 latitude and 0.0042 longitude. Distance is always measured from the seed, not
        /// from the running average, so two members of one group can be up to twice the threshold
        /// apart. A seed with no neighbours is passed through unchanged.
        /// </summary>
        private List<OverlayItemModel> GroupingObjects(List<OverlayItemModel> baseObjects, double oneMonitorWidthLat, 
                                                     double oneMonitorHeightLng, CancellationToken cancellationToken)
        {
            //Часть как-бы в отладочных целях. Для теста просто укажите БОЛЬШЕ, чтобы объекты не перекрывались и 
            //иконки были видны
            var changeDisplayAreaLat = oneMonitorWidthLat * 0.3;
            var changeDisplayAreaLng = oneMonitorHeightLng * 0.3;
            var groupingObjects = new List<OverlayItemModel>();
            var usedModel = new List<OverlayItemModel>();

            for (int i = 0; i < baseObjects.Count; i++)
            {
                cancellationToken.ThrowIfCancellationRequested();

                var currentObject = baseObjects[i];
                var groupingObject = new GroupingObject().ToOverlayModel();

                // Items already absorbed into an earlier seed's group are skipped here and in the
                // inner loop, so each item ends up in at most one output entry.
                if (usedModel.Any(t => t.Equals(currentObject)))
                {
                    continue;
                }

                var firstLat = currentObject.GetWorldPoint().Latitude;
                var firstLng = currentObject.GetWorldPoint().Longtitude;

                var groupedLat = currentObject.GetWorldPoint().Latitude;
                var groupedLng = currentObject.GetWorldPoint().Longtitude;

                for (int j = i + 1; j < baseObjects.Count; j++)
                {
                    var nextObjectModel = baseObjects[j];

                    if (usedModel.Any(t => t.Equals(nextObjectModel)))
                    {
                        continue;
                    }

                    var secondLat = nextObjectModel.GetWorldPoint().Latitude;
                    var secondLng = nextObjectModel.GetWorldPoint().Longtitude;

                    if (System.Math.Abs(secondLat - firstLat) <= changeDisplayAreaLat
                        && System.Math.Abs(secondLng - firstLng) <= changeDisplayAreaLng)
                    {
                        usedModel.Add(nextObjectModel);

                        nextObjectModel.SetPropertiesTo(groupingObject);

                        // The sums start from the seed's own coordinates, so the seed is part of
                        // the average computed below.
                        groupedLat += nextObjectModel.GetWorldPoint().Latitude;
                        groupedLng += nextObjectModel.GetWorldPoint().Longtitude;
                    }
                }

                // The group's guid list serves both as the test that anything was merged and as
                // the divisor for the averaged position.
                if (groupingObject.GetObjectGuidList().Any())
                {
                    currentObject.SetPropertiesTo(groupingObject);

                    groupedLat /= groupingObject.GetObjectGuidList().Count;
                    groupedLng /= groupingObject.GetObjectGuidList().Count;

                    groupingObject.SetWorldPoint(new WorldPoint(groupedLat, groupedLng));

                    groupingObjects.Add(groupingObject);
                }
                else
                {
                    groupingObjects.Add(currentObject);
                }

                usedModel.Add(currentObject);
            }

            return groupingObjects;
        }

        /// <summary>
        /// The bounds are inclusive on all four sides, so an item lying exactly on the frame edge
        /// is shown.
        /// </summary>
        private static bool NeedDisplayObject(WorldPoint objectPoint, WorldPoint displayFirstPoint, WorldPoint displaySecondPoint)
        {
            return objectPoint.Latitude >= displayFirstPoint.Latitude
                   && objectPoint.Longtitude >= displayFirstPoint.Longtitude
                   && objectPoint.Latitude <= displaySecondPoint.Latitude
                   && objectPoint.Longtitude <= displaySecondPoint.Longtitude;
        }
    }
}
