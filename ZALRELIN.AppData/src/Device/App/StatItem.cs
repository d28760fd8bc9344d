namespace ZALRELIN.Device.App
{
    class StatItem : IStatItem
    {
        private int count;
        private long size;
        private bool isDirtied;

        /// <summary>
        /// Leaves count and size at zero; IsDirtied starts false.
        /// </summary>
        public StatItem() { }

        public StatItem(int count, long size)
        {
            this.count = count;
            this.size = size;
        }

        /// <summary>
        /// A null metrics leaves the current count and size untouched, unlike the two overloads
        /// below, which reset first.
        /// </summary>
        public void From(Metrics metrics, bool usePurgeableSize)
        {
            if (metrics != null)
            {
                this.count = metrics._Count;
                // Purgeable size is used only when asked for and positive; otherwise the physical
                // size is used, so a purgeable size of 0 falls back to physical.
                this.size = (metrics._PurgeableSize > 0 & usePurgeableSize) ? metrics._PurgeableSize : metrics._PhysicalSize;
            }
        }

        /// <summary>
        /// Resets, then sums both inputs, skipping either one that is null. Example: counts 3 and
        /// 4, physical sizes 100 and 50, no purgeable, gives 7 and 150.
        /// </summary>
        public void From(Metrics metrics1, Metrics metrics2, bool usePurgeableSize)
        {
            this.count = 0;
            this.size = 0;

            if (metrics1 != null)
            {
                this.count += metrics1._Count;
                this.size += (metrics1._PurgeableSize > 0 & usePurgeableSize) ? metrics1._PurgeableSize : metrics1._PhysicalSize;
            }

            if (metrics2 != null)
            {
                this.count += metrics2._Count;
                this.size += (metrics2._PurgeableSize > 0 & usePurgeableSize) ? metrics2._PurgeableSize : metrics2._PhysicalSize;
            }
        }

        /// <summary>
        /// Throws if the array itself is null; null elements are skipped. An empty array gives
        /// count 0 and size 0.
        /// </summary>
        public void From(Metrics[] metrics, bool usePurgeableSize)
        {
            this.count = 0;
            this.size = 0;

            foreach (var item in metrics)
            {
                if (item != null)
                {
                    this.count += item._Count;
                    this.size += (item._PurgeableSize > 0 & usePurgeableSize) ? item._PurgeableSize : item._PhysicalSize;
                }
            }
        } 

        #region IStatItem 成员

        public int Count
        {
            get { return this.count; }
            set { this.count = value; }
        }

        public long Size
        {
            get { return this.size; }
            set { this.size = value; }
        }

        public bool IsDirtied
        {
            get { return this.isDirtied; }
            set { this.isDirtied = value; }
        }

        #endregion
    }

}
