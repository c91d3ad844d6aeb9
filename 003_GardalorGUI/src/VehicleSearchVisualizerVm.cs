/*
 * View model for vehicle search settings: which vehicle categories are active, a search color or a
 * cropped photo, and which of the two search modes applies. The constructor builds four category
 * view models with only Car active, subscribes to each one's activity changes and seeds a
 * per-category color table with EmptyColor. Each activity change is checked against the previous
 * selection so at least one category stays active. When exactly one category is active, it becomes
 * SelectedVehicleCategory and its remembered color is restored. Setters of the search-relevant
 * properties invoke SettingsChanged so a listener can react to every edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Gardalor.Analysis;
using Gardalor.GUI.Common;
using GUISDK.Helpers;

namespace Gardalor.GUI
{
    internal sealed class VehicleSearchVisualizerVm : BaseViewModel
    {
        /// <summary>
        /// Transparent serves as the "no color chosen" marker, both in the per-category table and
        /// for IsSelectedColorDefault.
        /// </summary>
        public static readonly Color EmptyColor = Colors.Transparent;

        private readonly CroppedImageExtractor _croppedImageExtractor;
        /// <summary>
        /// Holds one remembered color per category, so switching back to a single category restores
        /// the color last picked for it.
        /// </summary>
        private readonly Dictionary<VehicleCategories, Color> _individualVehicleCategoryColors = new Dictionary<VehicleCategories, Color>();

        public Action SettingsChanged;
        public Action SettingsClear;

        public VehicleSearchVisualizerVm(VideoFrameExtractor videoFrameExtractor)
        {
            if (videoFrameExtractor == null)
                throw new ArgumentNullException(nameof(videoFrameExtractor));

            // Photos imported from disk pass through this extractor before they become Image.
            _croppedImageExtractor = new CroppedImageExtractor(videoFrameExtractor);

            ReplacePhotoCommand = new RelayCommand(ImportPhoto);
            ResetSelectedSearchTypeSettingsCommand = new RelayCommand(ResetSelectedSearchTypeSettings);

            Categories = new List<VehicleCategoryVm>
            {
                new VehicleCategoryVm(VehicleCategories.Car, true),
                new VehicleCategoryVm(VehicleCategories.Truck, false),
                new VehicleCategoryVm(VehicleCategories.Bus, false),
                new VehicleCategoryVm(VehicleCategories.Bike, false)
            };

            foreach (var category in Categories)
            {
                category.ActivityStateChanged += OnVehicleCategoryItemVmActivityStateChanged;
                _individualVehicleCategoryColors.Add(category.Category, EmptyColor);
            }

            SelectedColor = EmptyColor;
            SelectedSearchType = SearchType.Pallete;

            UpdateSelectedVehicleCategory();
            UpdateIsOnlyOneVehicleTypeSelected();

            OnSettingsChanged();
        }

        public ICommand ReplacePhotoCommand { get; }
        public ICommand ResetSelectedSearchTypeSettingsCommand { get; }

        public Color SelectedColor
        {
            get { return NotifyPropertyGet(() => SelectedColor); }
            set
            {
                // The new color is also written under the current SelectedVehicleCategory. That
                // category only changes when exactly one category is active, so with several
                // active it is the last single category.
                NotifyPropertySet(() => SelectedColor, value);

                if (_individualVehicleCategoryColors.ContainsKey(SelectedVehicleCategory))
                    _individualVehicleCategoryColors[SelectedVehicleCategory] = SelectedColor;

                IsSelectedColorDefault = SelectedColor == EmptyColor;
                OnSettingsChanged();
            }
        }
        public bool IsSelectedColorDefault
        {
            get { return NotifyPropertyGet(() => IsSelectedColorDefault); }
            set { NotifyPropertySet(() => IsSelectedColorDefault, value); }
        }
        public List<VehicleCategoryVm> Categories { get; private set; }
        public VehicleCategories SelectedVehicleCategory
        {
            get { return NotifyPropertyGet(() => SelectedVehicleCategory); }
            set
            {
                NotifyPropertySet(() => SelectedVehicleCategory, value);
                OnSettingsChanged();
            }
        }
        public bool IsOnlyOneVehicleTypeSelected
        {
            get { return NotifyPropertyGet(() => IsOnlyOneVehicleTypeSelected); }
            private set { NotifyPropertySet(() => IsOnlyOneVehicleTypeSelected, value); }
        }
        public int CountOfSelectedCategories
        {
            get { return NotifyPropertyGet(() => CountOfSelectedCategories); }
            set { NotifyPropertySet(() => CountOfSelectedCategories, value); }
        }
        public SearchType SelectedSearchType
        {
            get { return NotifyPropertyGet(() => SelectedSearchType); }
            set
            {
                NotifyPropertySet(() => SelectedSearchType, value);
                OnSettingsChanged();
            }
        }
        public BitmapSource Image
        {
            get { return NotifyPropertyGet(() => Image); }
            private set
            {
                NotifyPropertySet(() => Image, value);
                OnSettingsChanged();
            }
        }
        /// <summary>
        /// Null for photos imported from a file; set only when the photo comes from the archive.
        /// </summary>
        public MotionObjectIndex Index { get; private set; }

        /// <summary>
        /// Image and SelectedSearchType each raise SettingsChanged before Index is assigned, so
        /// listeners called by those setters still see the previous Index.
        /// </summary>
        public void SetArchivePhotoForSearch(BitmapSource image, MotionObjectIndex index)
        {
            Image = image;
            SelectedSearchType = SearchType.Photo;
            Index = index;
        }

        /// <summary>
        /// In palette mode a loaded photo is kept but reported as absent, so callers can switch
        /// modes without losing the image.
        /// </summary>
        public BitmapSource GetSelectedImageOrDefault()
        {
            return SelectedSearchType == SearchType.Photo ? Image : null;
        }

        public MotionObjectIndex GetSelectedIndexOrDefault()
        {
            return SelectedSearchType == SearchType.Photo ? Index : null;
        }

        /// <summary>
        /// IsOnlyOneVehicleTypeSelected still describes the state before this toggle. If exactly
        /// one category was active and the user switches it off, it is forced back on, so the
        /// selection can never become empty.
        /// </summary>
        private void OnVehicleCategoryItemVmActivityStateChanged(object sender, EventArg<bool> e)
        {
            if (sender is VehicleCategoryVm vm)
                vm.IsActive = IsOnlyOneVehicleTypeSelected || vm.IsActive;

            CountOfSelectedCategories = Categories.Where(category => category.IsActive).Count();
            OnSettingsChanged();

            // Example: with Car and Truck active, switching Truck off leaves a count of 1. Car
            // then becomes SelectedVehicleCategory and Car's stored color is put back into
            // SelectedColor.
            UpdateIsOnlyOneVehicleTypeSelected();
            if (IsOnlyOneVehicleTypeSelected == false)
                return;

            UpdateSelectedVehicleCategory();
            UpdateSelectedColor();
        }

        private void UpdateSelectedVehicleCategory()
        {
            // Falls back to Car when no category is active or Categories is not yet assigned.
            var category = Categories?.FirstOrDefault(c => c.IsActive)?.Category;
            SelectedVehicleCategory = category ?? VehicleCategories.Car;
        }

        private void UpdateSelectedColor()
        {
            if (_individualVehicleCategoryColors.ContainsKey(SelectedVehicleCategory))
                SelectedColor = _individualVehicleCategoryColors[SelectedVehicleCategory];
        }

        /// <summary>
        /// Palette mode clears only the color and photo mode clears only the image. Index is left
        /// unchanged.
        /// </summary>
        private void ResetSelectedSearchTypeSettings(object obj)
        {
            switch (SelectedSearchType)
            {
                case SearchType.Pallete:
                    SelectedColor = EmptyColor;
                    break;

                default:
                    Image = null;
                    break;
            }
        }

        private void UpdateIsOnlyOneVehicleTypeSelected()
        {
            // If Categories is null, the lifted comparison of null with 1 yields false.
            IsOnlyOneVehicleTypeSelected = Categories?.Where(c => c.IsActive).Count() == 1;
        }

        /// <summary>
        /// If either the file pick or the cropping yields null, the current image and Index stay
        /// unchanged.
        /// </summary>
        private void ImportPhoto(object o = null)
        {
            var bitmapFrame = BitmapImageUtils.TryGetPhotoFromFile(false);
            if (bitmapFrame == null)
                return;

            var extractedImage = _croppedImageExtractor.TryGetCroppedImage(bitmapFrame);
            if (extractedImage == null)
                return;

            Image = extractedImage;
            // Cleared after Image because an imported file has no archive index. Listeners
            // notified by the Image setter still see the old Index.
            Index = null;
        }

        private void OnSettingsChanged()
        {
            SettingsChanged?.Invoke();
        }
    }
}
