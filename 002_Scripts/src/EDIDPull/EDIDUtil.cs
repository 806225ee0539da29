using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace EDIDPull {
    // One monitor as its EDID block describes it (sizes in whole centimetres).
    public class ScreenInformation {
        public string ManufacturerID;
        public string HorizontalScreenSizeCM;
        public string VerticalScreenSizeCM;
    }

    // Reads the EDID block of each monitor from the device: on Linux each connector's `edid` file under /sys/class/drm.
    // `folder` may name another folder: its EDID files, or sub-folders holding an `edid` file each.
    public static class EDIDUtil {
        public static string folder = "/sys/class/drm";

        public static List<ScreenInformation> GetEDID() {
            List<ScreenInformation> screens = new List<ScreenInformation>();
            if (!Directory.Exists(folder)) return screens;
            IEnumerable<string> files = Directory.GetFiles(folder)
                .Concat(Directory.GetDirectories(folder).Select(d => Path.Combine(d, "edid")).Where(File.Exists));
            foreach (string file in files.OrderBy(f => f, StringComparer.Ordinal)) {
                ScreenInformation screen = Parse(File.ReadAllBytes(file));
                if (screen != null) screens.Add(screen);
            }
            return screens;
        }

        // Null when the bytes are not an EDID block (a connector with no monitor gives an empty file).
        public static ScreenInformation Parse(byte[] edid) {
            byte[] header = { 0x00, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0x00 };
            if (edid.Length < 128 || !edid.Take(8).SequenceEqual(header)) return null;
            int id = (edid[8] << 8) | edid[9];
            char[] letters = { (char)('A' - 1 + ((id >> 10) & 31)), (char)('A' - 1 + ((id >> 5) & 31)), (char)('A' - 1 + (id & 31)) };
            return new ScreenInformation {
                ManufacturerID = new string(letters),
                HorizontalScreenSizeCM = edid[21].ToString(),
                VerticalScreenSizeCM = edid[22].ToString()
            };
        }
    }
}
