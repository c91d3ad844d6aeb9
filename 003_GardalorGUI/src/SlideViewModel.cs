/*
 * Drives a slide window. At construction it loads one slide per file in the current language's
 * Slides folder, with captions read line by line from Slides.txt, and shows the first. The next
 * and previous commands move by SlideNumber, keep CanSlideLeft and CanSlideRight in step, and mark
 * only the current slide as displayed. Moving past the last slide raises Closed instead. The close
 * command shows a yes/no question and then creates or deletes a slides.forbidden marker file in
 * the app data folder to match IsSlidesNeverShow.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media;
using GUISDK.Controls;
using GUISDK.Helpers;
using Localization;

namespace Gardalor.GUI
{
    public class SlideViewModel:BaseViewModel
    {
        public event Action Closed;
        /// <summary>
        /// Set once after loading; slides are only added during construction, so it stays equal to
        /// the collection size.
        /// </summary>
        private readonly int _slideImagesCount;

        public bool CanSlideLeft
        {
            get { return NotifyPropertyGet(() => CanSlideLeft); }
            private set { NotifyPropertySet(() => CanSlideLeft, value); }
        }

        public bool CanSlideRight
        {
            get { return NotifyPropertyGet(() => CanSlideRight); }
            private set { NotifyPropertySet(() => CanSlideRight, value); }
        }

        public SlideVm SlideImageModel
        {
            get { return NotifyPropertyGet(() => SlideImageModel); }
            private set { NotifyPropertySet(() => SlideImageModel, value); }
        }

        public ICommand GetNextSlideCommand
        {
            get { return NotifyPropertyGet(() => GetNextSlideCommand); }
            private set { NotifyPropertySet(()=>GetNextSlideCommand,value); }
        } 

        public ICommand GetLastSlideCommand
        {
            get { return NotifyPropertyGet(() => GetLastSlideCommand); }
            private set { NotifyPropertySet(()=>GetLastSlideCommand,value); }
        }

        public ICommand CloseWindowCommand
        {
            get { return NotifyPropertyGet(() => CloseWindowCommand); }
            private set { NotifyPropertySet(() => CloseWindowCommand, value); }
        }

        public bool IsSlidesNeverShow
        {
            get { return NotifyPropertyGet(() => IsSlidesNeverShow); }
            set
            {
                NotifyPropertySet(() => IsSlidesNeverShow, value);
            }
        }

        public ReadOnlyObservableCollection<SlideVm> Slides { get; private set; }
        private readonly ObservableCollection<SlideVm> _slides = new ObservableCollection<SlideVm>(); 
        public SlideViewModel()
        {
            IsSlidesNeverShow = false;
            // Slides are filled before the read-only wrapper is built; with no files both stay
            // empty, SlideImageModel becomes null and ChangeDisplayedState does nothing.
            LoadSlidesFromDisk();
            Slides = new ReadOnlyObservableCollection<SlideVm>(_slides);
            ChangeDisplayedState(0);

            _slideImagesCount = Slides.Count();

            SlideImageModel = Slides.FirstOrDefault();
            GetNextSlideCommand = new RelayCommand(OnGetNextSlideCommand);
            GetLastSlideCommand = new RelayCommand(OnGetLastSlideCommand);
            CloseWindowCommand = new RelayCommand(OnCloseWindowCommand);

            // CanSlideRight starts true even for a single slide, so with one slide the first Next
            // press raises Closed.
            CanSlideRight = true;
            CanSlideLeft = false;
        }

        private void LoadSlidesFromDisk()
        {
            var localizedPath = Path.Combine(PathTools.GetAppDataPath(), "Languages\\",
                LocalizationManager.Instance.CurrentLanguage.Name);

            var textPath = Path.Combine(localizedPath, "Slides.txt");
            var slidesDir = Path.Combine(localizedPath, "Slides\\");

            // Both the image folder and the caption file must exist, otherwise no slides load.
            if (Directory.Exists(slidesDir)&&File.Exists(textPath))
            {
                // Every file in the folder is taken as a slide, in the order Directory.GetFiles
                // returns them, which is not guaranteed to be sorted.
                var slidesFiles = Directory.GetFiles(slidesDir);
                var i = 0;
                foreach (var file in slidesFiles)
                {
                    var converter = new ImageSourceConverter();
                    var slide = converter.ConvertFromString(file) as ImageSource;

                    // The last file gets the last-slide label and the first gets the first-slide
                    // label; a lone file counts as last because that test runs first. All others
                    // get the next-slide label.
                    var slideState = LocalizationManager.Instance.Translate("GUI.Slides.NextSlideButton");
                    if (file == slidesFiles.Last()) slideState = LocalizationManager.Instance.Translate("GUI.Slides.LastSlideButton");
                    else if (file == slidesFiles.First()) slideState = LocalizationManager.Instance.Translate("GUI.Slides.FirstSlideButton");

                    // Slide i takes line i, counting from zero, of Slides.txt; the file is
                    // reopened for each slide.
                    var text = GetSlideTextByNumber(textPath, i);

                    _slides.Add(new SlideVm(i, slide,slideState, text));
                    i++;
                }
            }     
        }

        /// <summary>
        /// Returns the line at index slideNumber, counting from zero. Gives an empty string when
        /// the file has fewer lines, is missing or cannot be read, and logs any read error.
        /// Example: slideNumber 2 returns the third line.
        /// </summary>
        private string GetSlideTextByNumber(string path, int slideNumber)
        {
            try
            {
                if (File.Exists(path))
                {
                    using (StreamReader sr = File.OpenText(path))
                    {
                        var i = 0;
                        string s;
                        while ((s = sr.ReadLine()) != null)
                        {
                            // Because the test is >=, a negative slideNumber returns the first
                            // line.
                            if (i >= slideNumber) return s;
                            i++;
                        }
                        return string.Empty;
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e, "spldplaspdlap");
            }
            return string.Empty;
        }

        private void OnCloseWindowCommand(object o)
        {
            Telemetry.Event(Telemetry.Events.Slides.CloseSlidewindow);
            var msg = LocalizationManager.Instance.Translate("GUI.Slides.DisableSlideDialogFirstMess") + Environment.NewLine +
                      LocalizationManager.Instance.Translate("GUI.Slides.DisableSlideDialogFirstQuestion");
            // The command parameter serves as the owner visual for the message box; a parameter
            // that is not a Visual becomes null.
            var result = McMessageBox.Show(o as Visual, msg, string.Empty, McMessageBoxButton.YesNo, MessageBoxType.Question);

            // Only a No answer changes the flag; Yes leaves IsSlidesNeverShow as it was, and it
            // can also be set through its public setter.
            if (result==System.Windows.MessageBoxResult.No)
            {
                Telemetry.Event(Telemetry.Events.Slides.SlideDisableYes);
                IsSlidesNeverShow = true;
            }

            // The marker file follows the flag: false deletes it, which File.Delete does without
            // error when the file is absent, and true creates it only if missing.
            if (!IsSlidesNeverShow)
            {
                File.Delete(Path.Combine(PathTools.GetAppDataPath(), "slides.forbidden"));
                return;
            }
            if (!File.Exists(Path.Combine(PathTools.GetAppDataPath(), "slides.forbidden")))
            {       
                // Disposing the returned FileStream at once closes the new empty file instead of
                // leaving it open.
                File.Create(Path.Combine(PathTools.GetAppDataPath(), "slides.forbidden")).Dispose();
            }
            
        }
        /// <summary>
        /// Example with three slides while slide 1 is shown: number becomes 2, CanSlideRight turns
        /// false and LastSlide telemetry fires. The next press gives 3, which equals the count, so
        /// Closed is raised and slide 2 stays shown. A null SlideImageModel starts from -1, so the
        /// first press shows slide 0, or raises Closed when there are no slides.
        /// </summary>
        private void OnGetNextSlideCommand(object o)
        {
            Telemetry.Event(Telemetry.Events.Slides.NextButton);
            var number = SlideImageModel == null ? -1 : SlideImageModel.SlideNumber;
            number++;
            CanSlideRight = number != (_slideImagesCount - 1);
            if (!CanSlideRight) Telemetry.Event(Telemetry.Events.Slides.LastSlide);
            if (number==_slideImagesCount)
            {
                RaiseClosed();
                return;
            }
            CanSlideLeft = true;
            SlideImageModel = _slides[number];
            ChangeDisplayedState(number);
        }
        /// <summary>
        /// Requires a shown slide other than slide 0; CanSlideLeft is false on slide 0.
        /// </summary>
        private void OnGetLastSlideCommand(object o)
        {
            Telemetry.Event(Telemetry.Events.Slides.PreviuosButton);
            var number = SlideImageModel.SlideNumber;
            number--;
            CanSlideLeft = number != 0;
            CanSlideRight = true;
            SlideImageModel = _slides[number];
            ChangeDisplayedState(number);
        }

        /// <summary>
        /// Indexes Slides by SlideNumber, which works because numbers were given as 0..n-1 in
        /// insertion order.
        /// </summary>
        private void ChangeDisplayedState(int displayedSlide)
        {
            foreach (var slide in Slides)
            {
                Slides[slide.SlideNumber].IsDisplayed = false;
                if (slide.SlideNumber == displayedSlide)
                {
                    Slides[displayedSlide].IsDisplayed = true;
                }
            }
        }

        private void RaiseClosed()
        {
            var handler = Closed;
            if (handler != null) handler();
        }
    }
    /// <summary>
    /// Holds one slide's number, image, caption and button label; in this code IsDisplayed is the
    /// only property changed after construction.
    /// </summary>
    public class SlideVm:BaseViewModel
    {
        public int SlideNumber
        {
            get { return NotifyPropertyGet(() => SlideNumber);}
            private set { NotifyPropertySet(() => SlideNumber, value); }
        }
        public ImageSource Bitmap
        {
            get { return NotifyPropertyGet(() => Bitmap); }
            private set { NotifyPropertySet(() => Bitmap, value); }
        }

        public string Text
        {
            get { return NotifyPropertyGet(() => Text); }
            private set { NotifyPropertySet(() => Text, value); }
        }

        public bool IsDisplayed
        {
            get { return NotifyPropertyGet(() => IsDisplayed); }
            set { NotifyPropertySet(() => IsDisplayed, value); }
        }

        public string SlideState
        {
            get { return NotifyPropertyGet(() => SlideState); }
            set { NotifyPropertySet(()=>SlideState,value); }
        }

        public SlideVm(int slideNumber, ImageSource bitmap, string slideState, string text)
        {
            SlideState = slideState;
            SlideNumber = slideNumber;
            Bitmap = bitmap;
            Text = text;
            IsDisplayed = false;
        }
    }
}
