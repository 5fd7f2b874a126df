/*
 * SingleZoom holds the frequency and Y bounds of one view. Zoom keeps a stack of these views, a
 * TopLevel view and a shared instance that is created lazily through ZoomObj.
 */
namespace ControlConsole
{
    using System.Collections.Generic;
    using System.Xml.Serialization;

    public class SingleZoom
    {
        public double MinFreq { get; set; }

        public double MaxFreq { get; set; }

        public double MinY { get; set; }

        public double MaxY { get; set; }
    }

    public class Zoom
    {
        /// <summary>
        /// This field is public and backs ZoomObj. Reading it directly skips the lazy creation, so
        /// it stays null until the ZoomObj getter has run or a value has been assigned.
        /// </summary>
        public static Zoom zoomObj;

        public Stack<SingleZoom> ZoomStack;

        public SingleZoom TopLevel { get; set; }

        public Zoom()
        {
            this.ZoomStack = new Stack<SingleZoom>();
        }

        public static Zoom ZoomObj
        {
            get
            {
                // The ?? operator creates the instance on the first read. After ZoomObj is set to
                // null, the next read creates a new, empty Zoom.
                return zoomObj ?? (zoomObj = new Zoom());
            }
            set
            {
                zoomObj = value;
            }
        }
    }
}
