/*
 * Saves and reloads labelled test sets of candidate links on disk, under a root folder taken from
 * the ANALYSTTESTROOTDIRECTORY environment variable. StoreLink writes each link as two files that
 * share one base name: a serialized FramePartLink with the data extension, and its frame as a PNG.
 * LoadLink reads both files back and reports failure if either part is missing. SaveTestData lays
 * a set out in per-test Sample, TrueData, FalseData and Drawn subfolders. ReadTestData reverses
 * that layout and then reorders the links and their truth flags together by timestamp. A separate
 * private path turns a PNG picture into a search pattern through the scene analyzer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using Gardalor.Analysis;
using Gardalor.Archiving;
using System.Linq;
using Gardalor.Archiving.InteractiveSearch;
using Gardalor.GUI.FrameExtensions;

namespace Gardalor.GUI.Tests
{
    /// <summary>
    /// Хранение коллекций отобранных кандидатов
    /// </summary>
    public static class LinkStorage
    {
        #region Storage strategy

        /// <summary>
        /// Name of the environment variable that holds the root folder; WorkingFolder places the
        /// IndexatorTests directory under it.
        /// </summary>
        private const string TestEnvironment = "ANALYSTTESTROOTDIRECTORY";

        public static readonly string SampleFolderName;

        public static readonly string DrawnFolderName;

        public static readonly string TrueDataFolderName;

        public static readonly string FalseDataFolderName;

        public static readonly string DataExtension;

        public static readonly string ImageExtension;

        static LinkStorage()
        {
            SampleFolderName = "Sample";

            DrawnFolderName = "Drawn";

            TrueDataFolderName = "TrueData";

            FalseDataFolderName = "FalseData";

            DataExtension = "fpart";

            ImageExtension = "png";

            // WorkingFolder throws when the variable is unset, so the first use of this class then
            // fails with a TypeInitializationException that wraps that error.
            var baseDir = WorkingFolder();
            if (!Directory.Exists(baseDir))
                Directory.CreateDirectory(baseDir);
        }

        /// <summary>
        /// Путь к рабочей папке
        /// </summary>
        /// <returns></returns>
        public static string WorkingFolder()
        {
            var environment = Environment.GetEnvironmentVariable(TestEnvironment);
            // A missing variable and an empty one are both rejected.
            if (string.IsNullOrEmpty(environment))
            {
                throw new Exception("Не определена переменная среды ANALYSTTESTROOTDIRECTORY");
            }
            return Path.Combine(environment, "IndexatorTests");
        }

        /// <summary>
        /// Имя файла сборки
        /// </summary>
        public static string GetFileName(string name, string folder)
        {
            // Example: name "Sample" in folder D gives D\Sample.fpart. The matching image is found
            // later by swapping the extension to png.
            name = $"{name}.{DataExtension}";
            return Path.Combine(folder, name);
        }

        public static string GetIndexedFileName(int index, string folder)
        {
            // The index is zero-padded to four digits, so index 7 gives 0007.fpart; indexes from
            // 10000 upwards produce five digits.
            var name = $"{index:D4}";
            return GetFileName(name, folder);
        }

        #endregion /Storage strategy

        #region Store

        /// <summary>
        /// Сохранение локального объекта
        /// </summary>
        public static void StoreLink(string file, FramePartWithReqId link)
        {
            // File.Create truncates an existing file, so saving twice under one name replaces the
            // old link data.
            using (BinaryWriter bw = new BinaryWriter(File.Create(file)))
            {
                var bytes = link.Link.ToByteArray();
                bw.Write(bytes, 0, bytes.Length);
            }

            var image = link.MotionObjectFrame.GetBitmapSource();
            // The image sits beside the data file with the same base name, which is how LoadLink
            // and SearchData pair the two.
            file = Path.ChangeExtension(file, ImageExtension);
            using (FileStream saveFile = new FileStream(file, FileMode.Create))
            {
                PngBitmapEncoder encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(image));
                encoder.Save(saveFile);
            }
        }

        public static bool LoadLink(string file, out FramePartWithReqId link)
        {
            link = null;
            FramePartLink fpl = null;
            using (var fs = File.OpenRead(file))
            {
                // The whole file is read into one buffer and deserialized as a FramePartLink; a
                // payload of another type makes the cast throw.
                var len = (int) fs.Length;
                using (BinaryReader bw = new BinaryReader(fs))
                {
                    var buffer = new byte[len];
                    bw.Read(buffer, 0, len);
                    fpl = (FramePartLink)buffer.FromByteArray();
                }
            }
            BitmapSource drawn = null;
            file = Path.ChangeExtension(file, ImageExtension);
            using (FileStream loadFile = File.OpenRead(file))
            {
                var decoder = new PngBitmapDecoder(loadFile, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                // Only the first PNG frame is used. With no frames, drawn stays null and the load
                // reports failure.
                if (decoder.Frames != null &&
                    decoder.Frames.Count > 0)
                {
                    drawn = decoder.Frames[0];
                }
            }
            // A missing data or image file throws from File.OpenRead instead of returning false;
            // ReadTestData catches that.
            bool found = fpl != null && drawn != null;
            if (found)
            {
                // The link is keyed by its source id, and its status is stamped with the current
                // UTC time on every load.
                link = new FramePartWithReqId(fpl.srcid, fpl);
                link.MotionObjectFrame = GUIcommon.GetDecodedFrameFromBitmap(drawn);
                link.SearchStatus = new ArchiveFramePartResultStatus(
                    DateTime.UtcNow,
                    false,
                    true,
                    fpl.srcid);
            }

            return found;
        }

        /// <summary>
        /// Сохранение состояния теста и данных
        /// </summary>
        public static void SaveTestData(string name, List<FramePartWithReqId> links, int sampleIndex, FramePartWithReqId drawn, List<bool> truth)
        {
            // Each test name gets its own folder under the working folder. Existing files there
            // are overwritten name by name, not cleared first.
            var baseDir = Path.Combine(WorkingFolder(), name);
            if (!Directory.Exists(baseDir))
                Directory.CreateDirectory(baseDir);

            var sampleDir = Path.Combine(baseDir, SampleFolderName);
            var trueDataDir = Path.Combine(baseDir, TrueDataFolderName);
            var falseDataDir = Path.Combine(baseDir, FalseDataFolderName);
            var drawnDir = Path.Combine(baseDir, DrawnFolderName);
            if (!Directory.Exists(sampleDir))
                Directory.CreateDirectory(sampleDir);
            if (!Directory.Exists(trueDataDir))
                Directory.CreateDirectory(trueDataDir);
            if (!Directory.Exists(falseDataDir))
                Directory.CreateDirectory(falseDataDir);
            if (!Directory.Exists(drawnDir))
                Directory.CreateDirectory(drawnDir);
            //
            var count = links.Count;
            // The true and false folders are numbered by separate counters. With truth
            // {true,false,true} the files are TrueData\0000, FalseData\0000 and TrueData\0001.
            // truth must hold at least as many entries as links.
            var iTrue = 0;
            var iFalse = 0;
            for (var is1 = 0; is1 < count; ++is1)
            {
                // The sample is also written to its truth folder below, so it appears in both
                // places. A sampleIndex outside the list writes no sample, and ReadTestData will
                // then reject the set.
                if (is1 == sampleIndex)
                {
                    StoreLink(LinkStorage.GetFileName(SampleFolderName, sampleDir), links[is1]);
                }
                int index;
                string folder;
                if (truth[is1])
                {
                    index = iTrue;
                    folder = trueDataDir;
                    iTrue++;
                }
                else
                {
                    index = iFalse;
                    folder = falseDataDir;
                    iFalse++;
                }
                //
                StoreLink(GetIndexedFileName(index, folder), links[is1]);
            }
            // The drawn link is optional; without it the Drawn folder stays empty.
            if (drawn != null)
            {
                StoreLink(LinkStorage.GetFileName(DrawnFolderName, drawnDir), drawn);
            }
        }

        #endregion /Store

        #region Load

        /// <summary>
        /// Поиск закешированного состояния теста и данных
        /// </summary>
        public static bool SearchData(string folder, out string[] pnames, out string[] inames)
        {
            // Files are matched only by extension, so the check compares counts of data files and
            // images but does not confirm that their base names pair up.
            pnames = Directory.GetFiles(folder, "*." + DataExtension);
            inames = Directory.GetFiles(folder, "*." + ImageExtension);

            // An empty folder, or unequal counts of data and image files, counts as no data.
            return pnames != null && inames != null && pnames.Length == inames.Length && pnames.Length > 0;
        }

        /// <summary>
        /// Appends each loaded link, with the given truth flag, to the shared lists. It stops at
        /// the first failure and leaves in the lists whatever was read so far.
        /// </summary>
        public static bool ReadLinks(string[] pnames, bool istrue, List<FramePartWithReqId> links, List<bool> truth)
        {
            var count = pnames.Length;

            for (var i = 0; i < count; i++)
            {
                if (LinkStorage.LoadLink(pnames[i], out FramePartWithReqId link))
                {
                    links.Add(link);
                    truth.Add(istrue);
                }
                else
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Загрузка состояния теста и данных из кеша
        /// </summary>
        public static bool ReadTestData(string folder, out List<FramePartWithReqId> links, out FramePartWithReqId sample, out FramePartWithReqId drawn, out List<bool> truth)
        {
            var sampleDir = Path.Combine(folder, SampleFolderName);
            var trueDataDir = Path.Combine(folder, TrueDataFolderName);
            var falseDataDir = Path.Combine(folder, FalseDataFolderName);
            var drawnDir = Path.Combine(folder, DrawnFolderName);

            // The Drawn folder is not required here; loading treats it as optional.
            var found = Directory.Exists(sampleDir) &&
                Directory.Exists(trueDataDir) &&
                Directory.Exists(falseDataDir);
            links = null;
            sample = null;
            drawn = null;
            truth = null;
            try
            {
                if (found)
                {
                    found = SearchData(sampleDir, out string[] pnames, out string[] inames);
                    // Exactly one sample file pair must be present.
                    if (!found || pnames.Length != 1)
                    {
                        return false;
                    }
                    found = LoadLink(pnames[0], out sample);
                    if (!found)
                    {
                        return false;
                    }

                    //
                    links = new List<FramePartWithReqId>();
                    truth = new List<bool>();

                    found = SearchData(trueDataDir, out pnames, out inames);
                    if (!found)
                    {
                        return false;
                    }
                    found = ReadLinks(pnames, true, links, truth);
                    if (!found)
                    {
                        return false;
                    }

                    found = SearchData(falseDataDir, out pnames, out inames);
                    if (!found)
                    {
                        return false;
                    }
                    found = ReadLinks(pnames, false, links, truth);
                    if (!found)
                    {
                        return false;
                    }

                    // The drawn link is best effort: its load result is ignored, and drawn stays
                    // null on failure.
                    if (Directory.Exists(drawnDir) && SearchData(drawnDir, out pnames, out inames))
                    {
                        LoadLink(pnames[0], out drawn);
                    }
                }
                // Directory order of the files carries no meaning, so links are reordered by link
                // timestamp. The ids are captured before the sort so each truth flag can follow
                // its link to the new position. Example: ids A,B with truth true,false, where B is
                // earlier, sort to B,A and truth becomes false,true.
                if (found)
                {
                    var ids = links.Select(x => x.Link.id).ToList();
                    var truth2 = new bool[links.Count];
                    links.Sort((x, y) => x.Link.timestmp.CompareTo(y.Link.timestmp));
                    for (int i = 0; i < ids.Count; i++)
                    {
                        var id = ids[i];
                        var idx = links.FindIndex(x => x.Link.id == id);
                        if (idx >= 0)
                        {
                            truth2[idx] = truth[i];
                        }
                    }

                    truth = new List<bool>(truth2);
                }
            }
            catch (Exception)
            {
                // Any IO or deserialization error becomes a false result, and the out values may
                // then be partly filled.
                found = false;
            }
            return found;
        }

        #endregion /Load

        #region Pattern image

        /// <summary>
        /// Builds a link from a PNG picture rather than from a stored FramePartLink. The picture
        /// goes through GetInterceptPatternFromBitmapSource as a user-drawn human pattern. The link
        /// gets a fresh request id, a 1 by 1 rectangle at the origin, and the pattern's channel and
        /// index.
        /// </summary>
        private static bool LoadImageAndMakeLink(string file, out FramePartWithReqId framePartWithReqId)
        {
            BitmapSource patternImage = null;
            file = Path.ChangeExtension(file, ImageExtension);
            using (FileStream loadFile = File.OpenRead(file))
            {
                var decoder = new PngBitmapDecoder(loadFile, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);
                if (decoder.Frames != null &&
                    decoder.Frames.Count > 0)
                {
                    patternImage = decoder.Frames[0];
                }
            }
            IndexatorPattern indexatorPattern;

            var pattern = GetInterceptPatternFromBitmapSource(patternImage, true, PossibleClasses.Human);
            if (pattern == null)
            {
                framePartWithReqId = null;
                return false;
            }
            indexatorPattern = pattern.ToIndexatorPattern();
            // The pattern time is set to now, and the same value becomes the link timestamp below.
            indexatorPattern.TimeStamp = DateTime.UtcNow;

            var frame = GUIcommon.GetDecodedFrameFromBitmap(pattern.Frame);

            FramePartLink framePartLink = new FramePartLink(default(Guid), indexatorPattern.ChannelId, indexatorPattern.TimeStamp,
                null,
                new Rect(new Point(0, 0), new Size(1, 1)),
                indexatorPattern.Index);

            framePartWithReqId = new FramePartWithReqId(Guid.NewGuid(), framePartLink)
            {
                MotionObjectFrame = frame
            };

            return true;
        }

        /// <summary>
        /// Runs the picture through a scene analyzer to extract one masked object, then wraps its
        /// compressed description and a thumbnail into a MotionObjectPattern. Returns null when no
        /// object is found, the object has no masked description, or no compressed form is
        /// produced.
        /// </summary>
        private static MotionObjectPattern GetInterceptPatternFromBitmapSource(BitmapSource resBitmap,
            bool drawnByUser = false,
            PossibleClasses objectType = PossibleClasses.Undefined)
        {
            if (resBitmap.Format.BitsPerPixel != 24)
                resBitmap = new FormatConvertedBitmap(resBitmap, PixelFormats.Bgr24, null, 0);
            var w = resBitmap.PixelWidth;
            var h = resBitmap.PixelHeight;
            var curentPixelFormat = resBitmap.Format;
            var source = BitmapExtensions.RemoveExtraBytesFromArray(w, h, curentPixelFormat.BitsPerPixel);
            var stride = source.Item1;
            var pixelsData = source.Item2;
            pixelsData = BitmapExtensions.RemoveNotUsedBytesFromArray(pixelsData, stride, resBitmap.PixelWidth, resBitmap.PixelHeight);
            stride = resBitmap.PixelWidth * 3;
            resBitmap.CopyPixels(pixelsData, stride, 0);

            // The destination keeps the source size as a 24-bit buffer, clamped to at least one
            // pixel per side.
            var destImgWidth = Math.Max(resBitmap.PixelWidth, 1);
            var destImgHeight = Math.Max(resBitmap.PixelHeight, 1);
            var dest = BitmapExtensions.RemoveExtraBytesFromArray(destImgWidth, destImgHeight, 24);
            var destStride = dest.Item1;
            var color24Components = dest.Item2;

            IppImage.Resize(pixelsData, ref color24Components, resBitmap.PixelWidth, resBitmap.PixelHeight,
                3, stride,
                destImgWidth, destImgHeight, ref destStride,
                IppScaleQuality.Med);

            var sceneAnalyzer = SceneAnalyzerFactory.GetInstance().CreateSceneAnalyzer();
            var mediatorFrame = new DecodedFrameWithBack_Mediator_mult1
            {
                lastRectangle = Guid.Empty,
            };
            sceneAnalyzer.SetMediatorFrame(mediatorFrame);

            var frameInfo = new ImageData
            {
                Data = color24Components,
                Size = new System.Drawing.Size(destImgWidth, destImgHeight),
                Stride = destStride,
            };
            // CalculateBackground runs first because its result is the mediated frame whose
            // motionObjects are read after CalculateFrameFeatures.
            var mediatedFrame = sceneAnalyzer.CalculateBackground(frameInfo, objectType, drawnByUser);

            // LockZDefineObjectType is set only when the class is Undefined; user-drawn pictures
            // are also added to the mentor frame.
            var targetArgs = new TargetingArgs()
            {
                AddToMentorFrame = drawnByUser,
                LockZDefineObjectType = objectType == PossibleClasses.Undefined,
                ExtractObject = true,
            };
            sceneAnalyzer.CalculateFrameFeatures(frameInfo, mediatedFrame, null, targetArgs);

            if (mediatedFrame.motionObjects.Count <= 0)
                return null;

            // Only the first motion object is used.
            if (!(mediatedFrame.motionObjects[0].ObjectDescription is DecodedObjectWithMask decodedObject))
                return null;

            var compressedObject = decodedObject.GetCompressed();
            if (compressedObject == null)
                return null;

            double x, y;
            // Both scale factors come out as 128 divided by the longer side, so the thumbnail
            // keeps its aspect ratio with its longer side at 128 pixels. Example: 256x128 gives x
            // = 0.5 and y = 128*128/256/128 = 0.5, a 128x64 thumbnail.
            if (1.0 * (double)resBitmap.PixelWidth / resBitmap.PixelHeight > 1.0)
            {
                x = 128.0 / resBitmap.PixelWidth;
                y = (double)resBitmap.PixelHeight * 128 / resBitmap.PixelWidth / resBitmap.PixelHeight;
            }
            else
            {
                x = (double)resBitmap.PixelWidth * 128 / resBitmap.PixelHeight / resBitmap.PixelWidth;
                y = 128.0 / resBitmap.PixelHeight;
            }

            var compDataArray = compressedObject.ToByteArray();
            var pattern = new MotionObjectPattern(
                BitmapFrame.Create(new TransformedBitmap(resBitmap, new ScaleTransform(x, y))),
                compDataArray, string.Empty, DateTime.MinValue, Guid.Empty);

            if (drawnByUser)
            {
                pattern.PatternSource = PatternSource.DrawnByUser;
            }

            return pattern;
        }
        #endregion /Pattern image


    }
}
