/*
 * Grabs images from a simulated microscope that has electron and ion beams, going through the
 * imaging function group built on the offline configuration and a simulated session. It parses the
 * width and height given and builds grab settings from them, with a 300 ns dwell and one frame. It
 * lists the electron detectors, attaches the last one, grabs an electron image and an ion image,
 * saves the electron image as PNG, and then grabs with the first two detectors. It exits with 2 on
 * wrong usage, 1 on any exception and 0 on success.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using Rendario.Applications.SAL.Beams;
using Rendario.Applications.SAL.Imaging;
using Rendario.Applications.SAL.Infrastructure;
using Rendario.Common.Metadata;
using Rendario.Common.Quantities;
using Rendario.Common.Types;

namespace Example
{
    /// <summary>
    /// Builds the imaging function group on the simulated microscope, as a caller of the library
    /// does, and runs its jobs: detectors, grabs at the width and height given, a two-detector grab.
    /// An error from the library is printed.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Anything but exactly two arguments stops here, before any library object is built.
            if (args.Length != 2)
            {
                Console.WriteLine("usage: Example.exe <width> <height>");
                return 2;
            }

            try
            {
                // int.Parse throws on text that is not a number or does not fit an int; the catch
                // below turns that into exit code 1.
                var resolution = new ScanResolution(int.Parse(args[0]), int.Parse(args[1]));
                var settings = new ImageGrabSettingsBasic(resolution, new Time(300, SIPrefix.Nano), 1);
                var microscope = new SimulatedMicroscope(BeamType.Electron, BeamType.Ion);
                IImaging imaging = new ImagingFunctionGroup(OffLineSalConfigurationSingleton.GetConfiguration(), new SimulatedSession(), microscope);

                var detectors = imaging.DetectorManager.AvailableDetectors(BeamType.Electron);
                Console.WriteLine("Electron beam detectors: " + string.Join(", ", detectors.Select(d => d.Name)));
                // Last() throws InvalidOperationException on an empty detector list, which also
                // ends the run with code 1.
                imaging.DetectorManager.AttachDetector(BeamType.Electron, detectors.Last().DetType);
                Console.WriteLine("Attached: " + imaging.DetectorManager.GetAttachedDetector(BeamType.Electron).Name);

                var electron = imaging.GrabImage(BeamType.Electron, settings);
                Console.WriteLine("Electron image: {0} x {1}", electron.RawImage.Width, electron.RawImage.Height);
                var ion = imaging.GrabImage(BeamType.Ion, settings);
                Console.WriteLine("Ion image: {0} x {1}", ion.RawImage.Width, ion.RawImage.Height);
                // ToBitmap returns a new Bitmap that the caller owns, so the using disposes it
                // once it has been saved.
                using (var bitmap = electron.RawImage.ToBitmap())
                {
                    bitmap.Save("electron.png", ImageFormat.Png);
                }

                Console.WriteLine("Saved electron.png");

                // Indexing [0] and [1] needs at least two available electron detectors.
                var images = imaging.GrabImage(BeamType.Electron, settings, new List<Detector> { detectors[0], detectors[1] });
                foreach (var entry in images)
                {
                    // The result is keyed by detector type, so each line names the type the image
                    // came from.
                    Console.WriteLine("Two-detector grab, {0}: {1} x {2}", entry.Key, entry.Value.RawImage.Width, entry.Value.RawImage.Height);
                }
            }
            catch (Exception ex)
            {
                // Only the message is printed, not the stack trace; the exit code tells a caller
                // that the run failed.
                Console.WriteLine("Error: " + ex.Message);
                return 1;
            }

            return 0;
        }
    }
}
