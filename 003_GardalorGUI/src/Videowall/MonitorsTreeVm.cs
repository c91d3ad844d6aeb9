/*
 * View model for a tree of connected monitors that also turns tree nodes into drag-and-drop items.
 * ConnectedMonitorsTree starts as an empty TreeViewModel and raises change notifications through
 * the base class helpers.
 */
using System;
using System.Linq.Expressions;
using GUISDK;
using GUISDK.DragAndDrop;
using GUISDK.Helpers;


namespace Gardalor.GUI.Videowall
{
    internal class MonitorsTreeVm : BaseViewModel, IDisposable
    {
        #region bindable fields

        public TreeViewModel ConnectedMonitorsTree
        {
            get { return NotifyPropertyGet(() => ConnectedMonitorsTree); }
            set { NotifyPropertySet(() => ConnectedMonitorsTree, value); }
        }

        #endregion


        public MonitorsTreeVm()
        {
            ConnectedMonitorsTree = new TreeViewModel();
        }

        public void Dispose()
        {
            
        }

        /// <summary>
        /// Returns null for anything that is not a TreeViewModel holding MonitorsTreeModelContent,
        /// and for service elements, so those nodes yield no drag item. Otherwise the item's Id is
        /// the monitor id, and its content is a TextBlock showing that id.
        /// </summary>
        public DragAndDropableItem GetItem(BaseViewModel treeViewModel)
        {
            var castedTreeModel = treeViewModel as TreeViewModel;
            if (castedTreeModel == null)
            {
                return null;
            }

            var castedTreeModelContent = castedTreeModel.ModelContent as MonitorsTreeModelContent;
            if (castedTreeModelContent == null)
            {
                return null;
            }

            if (castedTreeModelContent.IsServiceElement)
            {
                return null;
            }

            var dragAndDroperModel = new DragAndDropableItem()
            {
                Id = castedTreeModelContent.MonitorId,
                Content = new System.Windows.Controls.TextBlock
                {
                    Text = castedTreeModelContent.MonitorId.ToString()
                }
            };

            return dragAndDroperModel;
        }
    }
}
