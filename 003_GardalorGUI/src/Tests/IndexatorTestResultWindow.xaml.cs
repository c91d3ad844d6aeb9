/*
 * Runs indexator tests over saved test folders and shows the results in four tile views and a text
 * report. Each button first calls AssignNewTestModels to give the views fresh view-models, then
 * uses the shared openDialog to pick a location. Button_Click tests the one folder holding the
 * chosen name, Button_All_Click tests every subfolder and adds up the counts, and Button_Exp_Click
 * loads every subfolder once and reruns the test for a grid of parameter values.
 * LinkStorageTest.ReadTestData reads each folder and IndexatorTester.CalculateForOneSample scores
 * it. checkBoxDrawn chooses whether правый or левый from each folder is the test sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Shapes;
using Gardalor.Archiving;
using Gardalor.Config;
using Gardalor.CustomWindow;
using Gardalor.GUI.ArchiveSearch;
using Gardalor.GUI.Common;
using Gardalor.GUI.FrameExtensions;
using Gardalor.GUI.VisualElements;
using Microsoft.Win32;

namespace Gardalor.GUI.Tests
{
    public partial class IndexatorTestResultWindow
    {
        /// <summary>
        /// All three buttons share this dialog. InitDialogFolder sets it up, and the handlers use
        /// only the directory of the chosen name, never the file itself.
        /// </summary>
        private OpenFileDialog openDialog;
        /// <summary>
        /// AssignNewTestModels replaces all four on each run. samplevm or drawnvm shows the test
        /// sample, depending on checkBoxDrawn. truevm and falsevm split the folder's elements by
        /// their stored rightsel flag.
        /// </summary>
        private SearchResultVm samplevm;
        private SearchResultVm drawnvm;
        private SearchResultVm truevm;
        private SearchResultVm falsevm;
        private readonly ITracksManager _tracksBuilder;
        /// <summary>
        /// Built from the frame extractor passed to the constructor. It reads test folders and
        /// supplies WorkingFolder, the dialog's starting directory.
        /// </summary>
        private readonly LinkStorageTest _linkStorageTest;
        /// <summary>
        /// Both arguments are checked before InitializeComponent, so a null argument fails before
        /// any UI is built. The dialog is set up last because InitDialogFolder reads
        /// _linkStorageTest.
        /// </summary>
        public IndexatorTestResultWindow(ITracksManager tracksBuilder, VideoFrameExtractor videoFrameExtractor)
        {
            if (tracksBuilder == null)
            {
                throw new ArgumentNullException("tracksBuilder");
            }

            if (videoFrameExtractor == null)
            {
                throw new ArgumentNullException("videoFrameExtractor");
            }

            _tracksBuilder = tracksBuilder;
            _linkStorageTest = new LinkStorageTest(videoFrameExtractor);
            InitializeComponent();
            openDialog = new OpenFileDialog();
            InitDialogFolder();
        }

        /// <summary>
        /// CheckFileExists is off and the name is preset to "1", so the user can open a folder and
        /// accept without picking a real file.
        /// </summary>
        private void InitDialogFolder()
        {
            openDialog.InitialDirectory = _linkStorageTest.WorkingFolder;
            openDialog.CheckFileExists = false;
            openDialog.FileName = "1";
        }

        /// <summary>
        /// The views are detached before the new view-models are built, and all four share one tile
        /// DataTemplate. This drops the tiles from any earlier run.
        /// </summary>
        private void AssignNewTestModels()
        {
            SampleView.DataContext = null;
            TrueView.DataContext = null;
            FalseView.DataContext = null;
            samplevm = new SearchResultVm(_tracksBuilder);
            drawnvm = new SearchResultVm(_tracksBuilder);
            truevm = new SearchResultVm(_tracksBuilder);
            falsevm = new SearchResultVm(_tracksBuilder);
            var template = new SearchResultTemplate();
            DataTemplate тemplate = template.GetTileDataTemplate();
            samplevm.SetDataTemplates(тemplate);
            drawnvm.SetDataTemplates(тemplate);
            truevm.SetDataTemplates(тemplate);
            falsevm.SetDataTemplates(тemplate);
            SampleView.DataContext = samplevm;
            DrawnView.DataContext = drawnvm;
            TrueView.DataContext = truevm;
            FalseView.DataContext = falsevm;
        }

        /// <summary>
        /// Tests a single folder, the directory of the chosen name. The sample tile goes to drawnvm
        /// or samplevm and the report shows the one result. Each list element then goes to truevm
        /// or falsevm by its stored rightsel flag, with IsSelected set from the tester's
        /// rightselresults.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws if the check box is in the indeterminate state. The value is
            // read before the dialog opens, so the choice made beforehand applies.
            bool isDrawn = checkBoxDrawn.IsChecked.Value;
            AssignNewTestModels();
            Report.Text = string.Empty;
            var result = openDialog.ShowDialog();
            if (result == true)
            {
                var folderName = System.IO.Path.GetDirectoryName(openDialog.FileName);
                var list = new List<FramePartWithReqId>();
                FramePartWithReqId левый = null;
                FramePartWithReqId правый = null;
                var rightsel = new List<bool>();
                // When ReadTestData returns false, the run ends with "Data reading error" and no
                // views are filled.
                if (_linkStorageTest.ReadTestData(folderName, out list, out левый, out правый, out rightsel))
                {
                    FramePartWithReqId testSample = null;
                    if (isDrawn)
                    {
                        testSample = правый;
                    }
                    else
                    {
                        testSample = левый;
                    }

                    // A folder without the chosen sample cannot be scored, so the run stops and
                    // the report names the folder.
                    if (testSample == null)
                    {
                        Report.Text = "Test Sample is null " + folderName;
                        return;
                    }
                    if (isDrawn)
                    {
                        drawnvm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                    }
                    else
                    {
                        samplevm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                    }
                    
                    var rightselresults = new List<bool>();
                    // This is the position of the sample's own link inside the list. FindIndex
                    // gives -1 when the sample is not among the elements, and -1 is passed on
                    // unchanged.
                    var refindex = list.FindIndex(x => x.Link.id == testSample.Link.id);
                    var result2 = IndexatorTester.CalculateForOneSample(list, testSample, refindex, rightsel, out rightselresults);
                    Report.Text = result2.ToString();
                    // rightsel and rightselresults are indexed by list position, so both need at
                    // least list.Count entries or the loop throws ArgumentOutOfRangeException.
                    for (int i = 0, count = list.Count; i < count; i++)
                    {
                        var vm = new FramePartWithReqIdVM(list[i], new SecChannel(), 0) { RepImage = list[i].MotionObjectFrame.GetBitmapSource() };
                        vm.IsSelected = rightselresults[i];
                        if(rightsel[i])
                        {
                            truevm.AddElement(vm, false);
                        }
                        else
                        {
                            falsevm.AddElement(vm, false);
                        }
                    }
                }
                else
                {
                    Report.Text = "Data reading error";
                }
            }
        }

        /// <summary>
        /// Tests every subfolder of the chosen directory and builds two totals. result3 sums the
        /// raw counts of all cases. result3Case adds at most one per count per case, so it counts
        /// how many cases had any true positive, any false positive, and so on. Failed reads and
        /// missing samples are gathered in sb and listed after the totals instead of stopping the
        /// run.
        /// </summary>
        private void Button_All_Click(object sender, RoutedEventArgs e)
        {
            bool isDrawn = checkBoxDrawn.IsChecked.Value;
            AssignNewTestModels();
            Report.Text = string.Empty;
            // Resets the dialog to WorkingFolder before each run.
            InitDialogFolder();
            var result = openDialog.ShowDialog();
            if (result == true)
            {
                // Only direct subfolders are tested. Files in the chosen directory and deeper
                // levels are ignored.
                var folderNames = System.IO.Directory.GetDirectories(System.IO.Path.GetDirectoryName(openDialog.FileName));
                var result3 = new IndexatorTestResult();
                var result3Case = new IndexatorTestResult();
                IndexatorTestAdditionalInfo avgAdditionalInfo = null;
                IndexatorTestAdditionalInfo andAdditionalInfo = null;
                var infoCount = 0;
                var sb = new StringBuilder();

                // With no subfolders both totals stay empty, and the report still prints them.
                if (folderNames != null && folderNames.Length > 0)
                {
                    var filesCount = folderNames.Length;
                    for (int i = 0; i < filesCount; i++)
                    {
                        var folderName = folderNames[i];
                        var list = new List<FramePartWithReqId>();
                        FramePartWithReqId левый = null;
                        FramePartWithReqId правый = null;
                        var rightsel = new List<bool>();
                        if (_linkStorageTest.ReadTestData(folderName, out list, out левый, out правый, out rightsel))
                        {
                            FramePartWithReqId testSample = null;
                            if (isDrawn)
                            {
                                testSample = правый;
                            }
                            else
                            {
                                testSample = левый;
                            }

                            if (testSample == null)
                            {
                                sb.Append("Test Sample is null " + folderName);
                                continue;
                            }
                            if (isDrawn)
                            {
                                drawnvm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                            }
                            else
                            {
                                samplevm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                            }

                            var rightselresults = new List<bool>();
                            var refindex = list.FindIndex(x => x.Link.id == testSample.Link.id);
                            var result2 = IndexatorTester.CalculateForOneSample(list, testSample, refindex, rightsel, out rightselresults);
                            // infoCount counts only cases that return AdditionalInfo, and it is
                            // the divisor for the average below.
                            if (result2.AdditionalInfo != null)
                            {
                                infoCount++;
                            }
                            // The first case's info seeds the sum. While the sum is still null,
                            // the next case's info replaces it, so leading cases without info do
                            // not stop the summing.
                            if (avgAdditionalInfo == null)
                            {
                                avgAdditionalInfo = result2.AdditionalInfo;
                            }
                            else if (result2.AdditionalInfo != null)
                            {
                                avgAdditionalInfo = avgAdditionalInfo + result2.AdditionalInfo;
                            }

                            // Seeded the same way as the sum, but here the cases' info is combined
                            // with the & operator of IndexatorTestAdditionalInfo.
                            if (andAdditionalInfo == null)
                            {
                                andAdditionalInfo = result2.AdditionalInfo;
                            }
                            else if (result2.AdditionalInfo != null)
                            {
                                andAdditionalInfo = andAdditionalInfo & result2.AdditionalInfo;
                            }
                            
                            result3.AddTruePositives(result2.TruePositives);
                            result3.AddFalsePositives(result2.FalsePositives);
                            result3.AddConditionPositives(result2.ConditionPositives);
                            result3.AddConditionNegatives(result2.ConditionNegatives);

                            // Example: a case with 3 true positives and 0 false positives adds 3
                            // to result3's true positives but only 1 to result3Case's, and nothing
                            // to either false positive count.
                            if (result2.TruePositives > 0)
                            {
                                result3Case.AddTruePositives(1);
                            }
                            if (result2.FalsePositives > 0)
                            {
                                result3Case.AddFalsePositives(1);
                            }
                            if (result2.ConditionPositives > 0)
                            {
                                result3Case.AddConditionPositives(1);
                            }
                            if (result2.ConditionNegatives > 0)
                            {
                                result3Case.AddConditionNegatives(1);
                            }
                        }
                        else
                        {
                            sb.Append("Data reading error " + folderName);
                        }
                    }

                    if (avgAdditionalInfo != null)
                    {
                        // Divides by the cases that gave info, so with 10 folders of which 8 give
                        // info the sum is divided by 8.
                        avgAdditionalInfo = avgAdditionalInfo / infoCount;
                    }
                    
                    result3.AdditionalInfo = avgAdditionalInfo;
                    result3Case.AdditionalInfo = andAdditionalInfo;
                }
                // Both totals are printed even when some folders failed, and the failures are
                // appended below them.
                Report.Text = "Average result: " + result3.ToString() + Environment.NewLine + "By Case Result: " + result3Case.ToString();

                if (!string.IsNullOrEmpty(sb.ToString()))
                {
                    Report.Text += Environment.NewLine + "Errors: " + sb.ToString();
                }
            }
        }

        /// <summary>
        /// Searches over parameter values. Every readable subfolder is loaded once into parallel
        /// lists. Each combination of hueFactor, baseSpeed and contrastPenalty is then scored over
        /// all loaded cases, with totals built as in Button_All_Click. Only combinations that pass
        /// the filter at the end are written to the report.
        /// </summary>
        private void Button_Exp_Click(object sender, RoutedEventArgs e)
        {
            bool isDrawn = checkBoxDrawn.IsChecked.Value;
            AssignNewTestModels();
            Report.Text = string.Empty;
            InitDialogFolder();
            // One parameters object is reused. Its three fields are overwritten at the start of
            // each combination, before any case is scored.
            var parameters = new IndexatorTestParameters();
            var result = openDialog.ShowDialog();
            if (result == true)
            {
                var folderNames = System.IO.Directory.GetDirectories(System.IO.Path.GetDirectoryName(openDialog.FileName));
                var lists = new List<List<FramePartWithReqId>>();
                var левые = new List<FramePartWithReqId>();
                var правые = new List<FramePartWithReqId>();
                var rightsels = new List<List<bool>>();
                if (folderNames != null && folderNames.Length > 0)
                {
                    var filesCount = folderNames.Length;
                    for (int i = 0; i < filesCount; i++)
                    {
                        var foldername = folderNames[i];
                        var list = new List<FramePartWithReqId>();
                        FramePartWithReqId левый = null;
                        FramePartWithReqId правый = null;
                        var rightsel = new List<bool>();

                        // Folders that fail to read are skipped without a note. lists, левые,
                        // правые and rightsels stay aligned by index and may be shorter than
                        // folderNames.
                        if (_linkStorageTest.ReadTestData(foldername, out list, out левый, out правый, out rightsel))
                        {
                            lists.Add(list);
                            левые.Add(левый);
                            правые.Add(правый);
                            rightsels.Add(rightsel);
                        }
                    }
                }

                // hf starts at 0.50 and 0.55 already exceeds the bound, so this loop makes one
                // pass. bs takes 4, 6, 8, 10, 12 and 14, and c takes 16, 18, 20, 22 and 24, giving
                // 6 × 5 = 30 combinations.
                for (double hf = 0.50; hf <= 0.50; hf += 0.05)
                {
                    for (double bs = 4; bs <= 14; bs += 2)
                    {
                        for (double c = 16; c <= 24; c += 2)
                        {
                            var result3 = new IndexatorTestResult();
                            var result3Case = new IndexatorTestResult();
                            IndexatorTestAdditionalInfo avgAdditionalInfo = null;
                            IndexatorTestAdditionalInfo andAdditionalInfo = null;
                            var infoCount = 0;
                            // Collects missing-sample notes for this combination only.
                            var reportstr = string.Empty;
                            parameters.hueFactor = hf;
                            parameters.baseSpeed = bs;
                            parameters.contrastPenalty = c;
                            if (folderNames != null && folderNames.Length > 0)
                            {
                                // The average divides by the number of cases that gave info, so
                                // skipped folders do not lower it.
                                var filesCount = folderNames.Length;
                                // Loops over the loaded cases rather than folderNames, since
                                // skipped folders have no entries in the lists.
                                for (int i = 0; i < lists.Count; i++)
                                {
                                    FramePartWithReqId testSample = null;
                                    if (isDrawn)
                                    {
                                        testSample = правые[i];
                                    }
                                    else
                                    {
                                        testSample = левые[i];
                                    }

                                    if (testSample == null)
                                    {
                                        reportstr += "Test Sample is null ";
                                        continue;
                                    }
                                    if (isDrawn)
                                    {
                                        drawnvm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                                    }
                                    else
                                    {
                                        samplevm.AddElement(new FramePartWithReqIdVM(testSample, new SecChannel(), 0) { RepImage = testSample.MotionObjectFrame.GetBitmapSource() }, false);
                                    }
                                    var rightselresults = new List<bool>();
                                    var refindex = lists[i].FindIndex(x => x.Link.id == testSample.Link.id);
                                    // Unlike the other buttons, this call passes the current
                                    // parameters to the tester.
                                    var result2 = IndexatorTester.CalculateForOneSample(lists[i], testSample, refindex, rightsels[i], out rightselresults, parameters);
                                    if (result2.AdditionalInfo != null)
                                    {
                                        infoCount++;
                                    }
                                    if (avgAdditionalInfo == null)
                                    {
                                        avgAdditionalInfo = result2.AdditionalInfo;
                                    }
                                    else if (result2.AdditionalInfo != null)
                                    {
                                        avgAdditionalInfo = avgAdditionalInfo + result2.AdditionalInfo;
                                    }

                                    if (andAdditionalInfo == null)
                                    {
                                        andAdditionalInfo = result2.AdditionalInfo;
                                    }
                                    else if (result2.AdditionalInfo != null)
                                    {
                                        andAdditionalInfo = andAdditionalInfo & result2.AdditionalInfo;
                                    }
                                    result3.AddTruePositives(result2.TruePositives);
                                    result3.AddFalsePositives(result2.FalsePositives);
                                    result3.AddConditionPositives(result2.ConditionPositives);
                                    result3.AddConditionNegatives(result2.ConditionNegatives);

                                    if (result2.TruePositives > 0)
                                    {
                                        result3Case.AddTruePositives(1);
                                    }
                                    if (result2.FalsePositives > 0)
                                    {
                                        result3Case.AddFalsePositives(1);
                                    }
                                    if (result2.ConditionPositives > 0)
                                    {
                                        result3Case.AddConditionPositives(1);
                                    }
                                    if (result2.ConditionNegatives > 0)
                                    {
                                        result3Case.AddConditionNegatives(1);
                                    }
                                }

                                if (avgAdditionalInfo != null)
                                {
                                    avgAdditionalInfo = avgAdditionalInfo / infoCount;
                                }

                                result3.AdditionalInfo = avgAdditionalInfo;
                                result3Case.AdditionalInfo = andAdditionalInfo;
                            }

                            // A combination is reported only when result3Case.Sensitivity is above
                            // 0.5 and result3.VisibleFallout is below 0.5. The labels c:, o: and
                            // p: stand for hueFactor, baseSpeed and contrastPenalty.
                            if (result3Case.Sensitivity > 0.5 && result3.VisibleFallout < 0.5)
                            {
                                Report.Text += "c:" + parameters.hueFactor.ToString("0.00") + " o:" + parameters.baseSpeed.ToString("0.00") + " p:" + parameters.contrastPenalty.ToString("0.00") + "  Sens obj:" + result3Case.Sensitivity.ToString("0.00") + "  Sens fr:" + result3.Sensitivity.ToString("0.00") + " Fall:" + result3.VisibleFallout.ToString("0.00") + Environment.NewLine;
                            }

                            // Missing-sample notes follow their combination whether or not its
                            // result line was printed.
                            if (!string.IsNullOrEmpty(reportstr))
                            {
                                Report.Text += Environment.NewLine + "Errors: " + reportstr;
                            }

                        }

                    }
                }
            }
        }
    }
}
