/*
 * Holds a list of tip strings and a cursor into it, moving the cursor forward or back with
 * wraparound and returning the tip it reaches. The cursor is NonSerialized, so only the list
 * survives serialization.
 */
using System;

namespace Common
{
    [Serializable()]
    public class Tips
    {
        private string[] tips;
        [NonSerialized()]
        private int currentTip;

        public Tips() { }

        public Tips(string[] tips, int currentTip)
        {
            this.tips = tips;
            this.currentTip = currentTip;
        }

        public string[] TipList
        {
            get { return tips; }
            set { tips = value; }
        }

        public int CurrentTip
        {
            get { return currentTip; }
            set { currentTip = value; }
        }

        public string NextTip()
        {
            if (tips.Length == 0)
            {
                return "Tips list is empty";
            }
            // Past the last tip the cursor wraps to the first: with 3 tips, (2 + 1) % 3 = 0.
            CurrentTip = (CurrentTip + 1) % tips.Length;
            return TipList[CurrentTip];
        }

        public string PreviousTip()
        {
            if (tips.Length == 0)
            {
                return "Tips list is empty";
            }
            if (CurrentTip > 0)
            {
                CurrentTip = (CurrentTip - 1) % tips.Length;
            }
            else
            {
                // Stepping back from index 0 wraps to the last tip.
                CurrentTip = tips.Length - 1;
            }
            return TipList[CurrentTip];
        }

    }
}
