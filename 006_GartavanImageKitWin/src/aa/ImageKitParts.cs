using System;
using Gartavan.ImageKit.Win;

namespace aa
{
    /// <summary>
    /// Page, render, print and option parts that CEdit creates with its control and releases in
    /// DisposeEdit. Nothing else is called on them.
    /// </summary>
    internal class ImageKitPager : IDisposable
    {
        private ImageKit ik;
        internal ImageKitPager(ImageKit ik) { this.ik = ik; }
        public void Dispose() { ik = null; }
    }

    internal class ImageKitRenderer : IDisposable
    {
        private ImageKit ik;
        internal ImageKitRenderer(ImageKit ik) { this.ik = ik; }
        public void Dispose() { ik = null; }
    }

    internal class ImageKitPrinter : IDisposable
    {
        private ImageKit ik;
        internal ImageKitPrinter(ImageKit ik) { this.ik = ik; }
        public void Dispose() { ik = null; }
    }

    internal class ImageKitOptions : IDisposable
    {
        private ImageKit ik;
        internal ImageKitOptions(ImageKit ik) { this.ik = ik; }
        public void Dispose() { ik = null; }
    }
}
