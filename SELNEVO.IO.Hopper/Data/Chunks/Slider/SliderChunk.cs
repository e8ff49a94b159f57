/*
 * Stores a number slider's settings as keyed items in a chunk named "Slider". These are digit
 * count, grip display mode, interval, min and max, value, and snap values with their count. Snaps
 * is read with SnapCount as its length, so the two must be written together: with SnapCount 3, the
 * getter asks for three "Snap" strings. The typed constructor writes SnapCount before Snaps. The
 * itemsMap constructor stores the given items without setting any property. Nothing here compares
 * Value with Min or Max.
 */
using System.Collections.Generic;

namespace SELNEVO.IO.Hopper.Data.Chunks.Slider
{
    internal class SliderChunk : ChunkBase
    {
        #region Constants
        const string DIGITS_ITEM_NAME = "Digits";
        const string GRIPDISPLAY_ITEM_NAME = "GripDisplay";
        const string INTERVAL_ITEM_NAME = "Interval";
        const string MAX_ITEM_NAME = "Max";
        const string MIN_ITEM_NAME = "Min";
        const string SNAP_ITEM_NAME = "Snap";
        const string SNAPCOUNT_ITEM_NAME = "SnapCount";
        const string VALUE_ITEM_NAME = "Value";
        #endregion

        #region Overrides
        protected override string ChunkName => "Slider";
        #endregion

        #region Constructors
        public SliderChunk() : base() { }

        /// <summary>
        /// Keeps only the supplied items. No property is written, so every value comes from
        /// itemsMap.
        /// </summary>
        public SliderChunk (IDictionary<string, object> itemsMap) : base (itemsMap) { }

        public SliderChunk(
          int digits,
          int gripDisplay,
          int interval,
          double max,
          double min,
          IEnumerable<string> snaps,
          int snapCount,
          double value
        ) :base()
        {
            Digits = digits;
            GripDisplay = gripDisplay;
            Interval = interval;
            Max = max;
            Min = min;
            // SnapCount is written before Snaps, since the Snaps getter uses it as the item count.
            SnapCount = snapCount;
            Snaps = snaps;
            Value = value;
        }
        #endregion

        #region Properties
        public int Digits 
        {
            get => ExtractKeyedItem<int>(DIGITS_ITEM_NAME);
            set => OverrideKeyedItem(DIGITS_ITEM_NAME, value);
        }
        public int GripDisplay
        {
            get => ExtractKeyedItem<int>(GRIPDISPLAY_ITEM_NAME);
            set => OverrideKeyedItem(GRIPDISPLAY_ITEM_NAME, value);
        }
        public int Interval
        {
            get => ExtractKeyedItem<int>(INTERVAL_ITEM_NAME);
            set => OverrideKeyedItem(INTERVAL_ITEM_NAME, value);
        }
        public double Max
        {
            get => ExtractKeyedItem<double>(MAX_ITEM_NAME);
            set => OverrideKeyedItem(MAX_ITEM_NAME, value);
        }
        public double Min
        {
            get => ExtractKeyedItem<double>(MIN_ITEM_NAME);
            set => OverrideKeyedItem(MIN_ITEM_NAME, value);
        }
        public IEnumerable<string> Snaps
        {
            // The snap values are strings, not doubles like Min, Max and Value.
            get => ExtractKeyedItemCollection<string>(SNAP_ITEM_NAME, SnapCount);
            // This setter uses OverrideKeyedItemCollection, not the optional variant used for
            // Sources, and it does not touch SnapCount.
            set => OverrideKeyedItemCollection(SNAP_ITEM_NAME, value);
        }
        public int SnapCount
        {
            get => ExtractKeyedItem<int>(SNAPCOUNT_ITEM_NAME);
            set => OverrideKeyedItem(SNAPCOUNT_ITEM_NAME, value);
        }
        public double Value
        {
            get => ExtractKeyedItem<double>(VALUE_ITEM_NAME);
            set => OverrideKeyedItem(VALUE_ITEM_NAME, value);
        }
        #endregion
    }
}
