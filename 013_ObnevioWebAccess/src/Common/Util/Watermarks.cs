using System;
using System.Globalization;
using DocumentProcessor91;
using LFSO91Lib;

namespace Obnevio.WebAccess.Common.Util
{
    /// <summary>
    /// An optional watermark the user defined, kept as the setting "[Settings]OptionalWatermark&lt;n&gt;":
    /// "horizontal,vertical,rotation,span,text" (positions 0 left/top to 2 right/bottom, rotation in
    /// degrees, span in percent of the page width; the text may hold commas).
    /// </summary>
    public class WatermarkDefinition
    {
        public WatermarkDefinition(int index, string definition)
        {
            WatermarkIndex = index;
            HorizontalPosition = 1;
            VerticalPosition = 1;
            SpanPercentage = 50;
            WatermarkText = definition ?? string.Empty;
            string[] parts = (definition ?? string.Empty).Split(new[] { ',' }, 5);
            int horizontal, vertical, rotation, span;
            if (parts.Length == 5 && int.TryParse(parts[0], out horizontal) && int.TryParse(parts[1], out vertical)
                && int.TryParse(parts[2], out rotation) && int.TryParse(parts[3], out span))
            {
                HorizontalPosition = horizontal;
                VerticalPosition = vertical;
                RotationAngle = rotation;
                SpanPercentage = span;
                WatermarkText = parts[4];
            }
        }

        public int WatermarkIndex { get; private set; }
        public string WatermarkText { get; private set; }
        public int HorizontalPosition { get; private set; }
        public int VerticalPosition { get; private set; }
        public int RotationAngle { get; private set; }
        public int SpanPercentage { get; private set; }
    }
}

namespace Obnevio.WebAccess.Common
{
    /// <summary>The watermark every page carries while Web Access runs on a demonstration licence.</summary>
    public static class WatermarkSpecHelper
    {
        /// <summary>Whether the licence Web Access runs on is a demonstration one (no valid licence: false).</summary>
        public static bool HasDemoLicense(ILFDatabase database)
        {
            try
            {
                return License.GetLicense().IsDemo;
            }
            catch (LicenseException)
            {
                return false;
            }
        }

        /// <summary>"DEMO" across the middle of the page.</summary>
        public static WatermarkSpecificationClass CreateDemoWatermark()
        {
            return new WatermarkSpecificationClass { Text = "DEMO", XPosition = 1, YPosition = 1, Rotation = 45, Span = 80 };
        }
    }
}
