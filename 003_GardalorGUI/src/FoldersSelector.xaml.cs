/*
 * Keeps a user-chosen list of folder paths, held both as ListBox items and in a parallel string
 * list. Folders can be loaded in bulk through the Folders setter, added one at a time through a
 * folder-browser dialog, or removed by selecting one and deleting it. Each add goes through
 * AddFolderWithCheck, which rejects empty and duplicate paths. OnStatusChanged reports the new
 * item count after these changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Gardalor.GUI
{
    public partial class FoldersSelector : UserControl
    {
        /// <summary>
        /// Receives the item count after a non-null list is loaded, after a dialog add and after a
        /// delete. A null value means nobody is listening.
        /// </summary>
        public Action<int> OnStatusChanged;

        /// <summary>
        /// Must stay index-aligned with the foldersListBox items, because the delete handler
        /// removes the same index from both.
        /// </summary>
        List<string> folders = new List<string>();
        
        public FoldersSelector()
        {
            InitializeComponent();
        }
        
        public bool IsEmpty
        {
            get
            {
                return foldersListBox.Items.Count <= 0;
            }
        }

        public List<string> Folders
        {
            // Returns a copy, so a caller that edits the returned list does not change the
            // control.
            get { return folders.ToList(); }
            set
            {
                foldersListBox.Items.Clear();
                folders.Clear();
                // A null value leaves the control empty and raises no OnStatusChanged.
                if (value != null)
                {
                    for (int i = 0; i < value.Count; i++)
                    {
                        AddFolderWithCheck(value[i]);
                    }
                    if (OnStatusChanged != null)
                        OnStatusChanged(foldersListBox.Items.Count);
                }
            }
        }

        private void AddFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            var folderDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderDialog.Description = global::Localization.Strings.GUI.FoldersSelector.FolderDialogDescription;

            // Cancelling the dialog adds nothing and raises no notification.
            if (folderDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                AddFolderWithCheck(folderDialog.SelectedPath);
                if (OnStatusChanged != null)
                    OnStatusChanged(foldersListBox.Items.Count);
            }
        }

        private bool AddFolderWithCheck(string folderPath)
        {
            // Null and empty paths are rejected, and duplicates are found by exact string match,
            // so "C:\A" and "c:\a" are both added. The return value says whether the path was
            // added.
            if (!String.IsNullOrEmpty(folderPath) && !folders.Contains(folderPath))
            {
                foreach (var storedFolderPath in folders)
                {
                    if (Object.Equals(folderPath, storedFolderPath))
                    {
                        return false;
                    }
                }

                var item = new ListBoxItem();
                item.Tag = folderPath;
                item.Content = folderPath;
                foldersListBox.Items.Add(item);
                folders.Add(folderPath);
                return true;
            }
            return false;
        }

        private void DelFolderBtn_Click(object sender, RoutedEventArgs e)
        {
            if (foldersListBox.SelectedIndex >= 0)
            {
                var index = foldersListBox.SelectedIndex;
                // Removing the same index from both collections keeps them aligned.
                foldersListBox.Items.RemoveAt(index);
                folders.RemoveAt(index);
                if (OnStatusChanged != null)
                    OnStatusChanged(foldersListBox.Items.Count);
            }
        }
    }
}
