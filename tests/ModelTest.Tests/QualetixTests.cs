/*
 * Covers the step loaders and their progress, aspect fitting, display-mode lists, the FPS meter,
 * spectrum records, volume fading, texture seam wrapping and tangents. Records builds spectrum
 * data in memory in the layout the readers take: a float time, an int bin count, then a volume and
 * an angle for each bin. Most objects are built directly with no game. The volume test reads the
 * static MediaPlayer.Volume and sets a private field through GameThread.SetField.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Qualetix;
using Xunit;

namespace ModelTest.Tests
{
    /// <summary>
    /// Qualetix: loader steps, aspect, display modes, FPS meter, spectrum data and volume.
    /// </summary>
    public class QualetixTests
    {
        [Fact]
        public void LoaderCollectionShowsEachStepBeforeItRunsItInOrder()
        {
            var order = new List<string>();
            var first = new clsLoader();
            first.Add(() => order.Add("a"), "Step A");
            first.Add(() => order.Add("b"), "Step B");
            var second = new clsLoader();
            second.Add(() => order.Add("c"), "Step C");
            var collection = new clsLoaderCollection();
            collection.AddLoader(first);
            // A null loader is accepted and contributes no steps.
            collection.AddLoader(null);
            collection.AddLoader(second);

            var shown = new List<string>();
            var progress = new List<float>();
            // Game1.Draw: one mode per frame, show-progress then execute.
            while (!collection.ExecutedAll())
            {
                // Each getMode call hands out the next mode; a step's name and progress are
                // recorded when it is announced, and running the step must return that same name.
                enmLoaderCollectionMode mode = collection.getMode();
                if (mode == enmLoaderCollectionMode.elcm_ShowProgress)
                {
                    shown.Add(collection.GetNameNextSingleExecute());
                    progress.Add(collection.GetProgress());
                }
                if (mode == enmLoaderCollectionMode.elcm_SingleExecute)
                {
                    Assert.Equal(shown[shown.Count - 1], collection.SingleExecute());
                }
            }

            Assert.Equal(new[] { "a", "b", "c" }, order);
            Assert.Equal(new[] { "Step A", "Step B", "Step C" }, shown);
            // Collection progress is steps run over all three steps, so 0/3, 1/3 and 2/3 of 100,
            // each read before its step runs.
            Assert.Equal(new[] { 0f, 100f / 3, 200f / 3 }, progress);
            Assert.Equal(100f, collection.GetProgress());
            // Once every step has run, both calls return an empty string.
            Assert.Equal("", collection.SingleExecute());
            Assert.Equal("", collection.GetNameNextSingleExecute());
        }

        [Fact]
        public void LoaderProgressDividesByAllButOneStep()
        {
            var loader = new clsLoader();
            // An empty loader counts as finished.
            Assert.True(loader.ExecutedAll());
            loader.Add(() => { }, "one");
            loader.Add(() => { }, "two");
            loader.Add(() => { }, "three");
            Assert.Equal(0f, loader.GetProgress());
            loader.SingleExecute();
            // A single loader divides by steps minus one: with three steps, 1/2 gives 50 and 2/2
            // gives 100 while the last step is still pending.
            Assert.Equal(50f, loader.GetProgress());
            loader.SingleExecute();
            Assert.Equal(100f, loader.GetProgress());
            Assert.False(loader.ExecutedAll());
            // Running a step returns its name.
            Assert.Equal("three", loader.SingleExecute());
            Assert.True(loader.ExecutedAll());
            // Progress stays at 100 after the last step, not the 150 that 3/2 would give.
            Assert.Equal(100f, loader.GetProgress());
        }

        [Fact]
        public void AspectFitsTheRatioAndCentresItBetweenBorders()
        {
            var aspect = new clsAspect();
            // 1024 by 768 is taller than 16:9, so the width stays 1024 and the height is 1024 × 9
            // / 16 = 576, leaving (768 − 576) / 2 = 96 above and below.
            WH wide = aspect.calc(new WH(1024, 768), new WH(16, 9));
            Assert.Equal(1024f, wide.W, 3);
            Assert.Equal(576f, wide.H, 3);
            Assert.Equal(new Rectangle(0, 96, 1024, 576), aspect.recAspectedBackground);
            Assert.Equal(new Rectangle(0, 0, 1024, 768), aspect.recWholeBackground);
            // scaleValue is 0.75 here and 1 below; both equal the fitted height over the screen
            // height (576/768 and 900/900).
            Assert.Equal(0.75f, aspect.scaleValue, 4);

            // 2000 by 900 is wider than 16:9: the height stays 900, the width is 900 × 16 / 9 =
            // 1600, and (2000 − 1600) / 2 = 200 is left on each side.
            aspect.calc(new WH(2000, 900), new WH(16, 9));
            Assert.Equal(new Rectangle(200, 0, 1600, 900), aspect.recAspectedBackground);
            Assert.Equal(1f, aspect.scaleValue, 4);
        }

        [Fact]
        public void DisplayModesStartWithWindowedAndReduceToTheirRatio()
        {
            // Both sides are divided by their greatest common divisor: 120 for 1920 by 1080 and
            // 256 for 1280 by 1024; 7 and 5 share none, so 7 by 5 stays.
            Assert.Equal(new screenWH(16, 9), new screenWH(1920, 1080).makeSmallAsPossible());
            Assert.Equal(new screenWH(5, 4), new screenWH(1280, 1024).makeSmallAsPossible());
            Assert.Equal(new screenWH(7, 5), new screenWH(7, 5).makeSmallAsPossible());

            // A new list already holds the windowed entry -1 by -1 and nothing else; getstring
            // writes one "W H" line per mode.
            var modes = new clsDisplayModes();
            Assert.True(modes.HasDisplayMode(-1, -1));
            Assert.False(modes.HasDisplayMode(800, 600));
            Assert.Equal(new screenWH(-1, -1), modes.GetLastDisplayMode());
            Assert.Equal("-1 -1\n", modes.getstring());
        }

        [Fact]
        public void FpsMeterReportsTheFramesOfTheLastWholeSecond()
        {
            var meter = new clsFPSmeter();
            // Thirty frames fall inside the first second; no whole second has ended yet, so the
            // meter still reports 0.
            for (int frame = 0; frame < 30; frame++)
            {
                meter.Process(new GameTime(TimeSpan.FromSeconds(frame / 30.0), TimeSpan.Zero));
            }
            Assert.Equal(0, meter.getValue());
            // A frame past the one-second mark closes that second and reports the 30 frames
            // counted in it.
            meter.Process(new GameTime(TimeSpan.FromSeconds(1.01), TimeSpan.Zero));
            Assert.Equal(30, meter.getValue());
        }

        static byte[] Records(params (float time, float[] volumes)[] records)
        {
            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            foreach (var (time, volumes) in records)
            {
                writer.Write(time);
                writer.Write(volumes.Length);
                foreach (float volume in volumes)
                {
                    writer.Write(volume);
                    // Every angle is 0.5, so volume sums are checked apart from the angles.
                    writer.Write(0.5f);
                }
            }
            return stream.ToArray();
        }

        [Fact]
        public void SpectrumReaderFindsTheNextRecordAndSumsARange()
        {
            // Two records at times 0.5 and 1.0, with volumes 1,2,3 and 4,5,6.
            byte[] data = Records((0.5f, new float[] { 1, 2, 3 }), (1.0f, new float[] { 4, 5, 6 }));
            var whole = new clsFourrierReadWhole(new BinaryReader(new MemoryStream(data)));

            // Returns the first record whose time is strictly after the given time: 0.7 gives the
            // 1.0 record, 0 and 0.49 share the 0.5 record, and 1.0 finds none.
            clsFourrierReader reader = whole.getReader(0.7f);
            Assert.Equal(1.0f, reader.timepos);
            Assert.Equal(0.5f, reader.resultAngle[2]);
            Assert.Same(whole.getReader(0f), whole.getReader(0.49f));
            Assert.Null(whole.getReader(1.0f));

            // Volumes are summed over an inclusive index range: 5 + 6 = 11. An end past the last
            // bin is clipped, a start past it gives 0, and the full range is 4 + 5 + 6 = 15.
            Assert.Equal(11f, reader.GetRange(1, 2));
            Assert.Equal(11f, reader.GetRange(1, 99));
            Assert.Equal(0f, reader.GetRange(3, 4));
            Assert.Equal(15f, reader.GetFullRange());
        }

        [Fact]
        public void SmallSpectrumFileSumsBinsOneToFifteenAndReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "spectrum-" + Guid.NewGuid());
            float[] bins = new float[20];
            for (int i = 0; i < 20; i++) bins[i] = i;
            // The first record has bins 0 to 19, each holding its own index; the second has only
            // two bins.
            File.WriteAllBytes(file, Records((0.25f, bins), (0.5f, new float[] { 1, 1 })));

            var chooser = new clsVolumeChooser();
            // Writes a reduced copy beside the input, named with the .1t15 suffix, that keeps one
            // value per record.
            chooser.ConvertSmallPrecalcFFT(null, file);
            // A Song made without running its constructor serves only as the dictionary key; its
            // finalizer is suppressed so it never runs on that uninitialized object.
            var song = (Song)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(Song));
            GC.SuppressFinalize(song);
            chooser.LoadPrecalcFFT(song, file + ".1t15");
            File.Delete(file);
            File.Delete(file + ".1t15");

            clsFourrierReader first = chooser.dicSong2Fourier[song].getReader(0f);
            Assert.Equal(1, first.length);
            // Bins 1 to 15 sum to 1 + 2 + … + 15 = 120, and bin 0 is left out. The two-bin record
            // at 0.5 keeps only bin 1, giving 1.
            Assert.Equal(120f, first.resultVolume[0]);
            Assert.Equal(1f, chooser.dicSong2Fourier[song].getReader(0.3f).resultVolume[0]);
        }

        [Fact]
        public void VolumeFadesOutAndAQueuedSongResetsTheFade()
        {
            var chooser = new clsVolumeChooser();
            var time = new GameTime(TimeSpan.FromSeconds(1), TimeSpan.Zero);

            // A fade of 4 and a song queued with 3; every Update below gets the same GameTime.
            chooser.FadeOut(4);
            chooser.PlayMusicTimed(null, 3);
            chooser.Update(time, null);
            // Each update lowers the volume by a quarter, from 1 to 0.75 to 0.5; on the third
            // update the queued song starts and the fade resets to full volume.
            Assert.Equal(0.75f, MediaPlayer.Volume, 3);
            chooser.Update(time, null);
            Assert.Equal(0.5f, MediaPlayer.Volume, 3);
            chooser.Update(time, null);
            Assert.Equal(1f, MediaPlayer.Volume, 3);
            // A null song leaves no spectrum data selected.
            Assert.Null(chooser.getCurrentFourrierReadWhole());

            // Half volume is 2.5 halvings.
            GameThread.SetField(chooser, "volume", 0.5f);
            chooser.Update(time, null);
            // 0.5 to the power 2.5 is about 0.177.
            Assert.Equal((float)Math.Pow(0.5, 2.5), MediaPlayer.Volume, 3);
        }

        [Fact]
        public void TextureWrapMovesTheLoneSeamVertexAndTangentFollowsU()
        {
            var wrap = new clsTextureWrap();
            // U values 0.05, 0.95 and 0.9 straddle the seam; the lone vertex near 0 is moved by +1
            // to 1.05, and only its flag is set.
            wrap.Process(new Vector2(0.05f, 0), new Vector2(0.95f, 0), new Vector2(0.9f, 1));
            Assert.Equal(1.05f, wrap.tex1.X, 4);
            Assert.True(wrap.changed1);
            Assert.False(wrap.changed2);

            // All three U values are close together, so nothing moves.
            wrap.Process(new Vector2(0.05f, 0), new Vector2(0.1f, 0), new Vector2(0.15f, 1));
            Assert.False(wrap.changed1 || wrap.changed2 || wrap.changed3);

            // U runs from 0 to 1 along the edge to (3,0,0) and V along the edge to (0,2,0), so the
            // tangent points along +X with no Y part.
            var tangent = new clsTangentCalc(new Vector3(0, 0, 0), new Vector2(0, 0), new Vector3(0, 2, 0), new Vector2(0, 1), new Vector3(3, 0, 0), new Vector2(1, 0));
            Assert.True(tangent.resulttangent.X > 0);
            Assert.Equal(0f, tangent.resulttangent.Y, 4);

            var flat = new clsTangentCalc(Vector3.Zero, Vector2.Zero, Vector3.One, Vector2.Zero, Vector3.UnitX, Vector2.Zero);
            // With all texture coordinates equal, the UV triangle has no area and the tangent
            // comes out as the zero vector.
            Assert.Equal(Vector3.Zero, flat.resulttangent);
        }
    }
}
