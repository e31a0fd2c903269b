using System;
using Gartavan.ImageKit.Win;

namespace aa
{
    /// <summary>
    /// Page, render, print and option parts that CEdit creates with its control and releases in
    /// DisposeEdit. Nothing else is called on them, so they share one body.
    /// </summary>
    internal abstract class ImageKitPart : IDisposable
    {
        private ImageKit ik;
        protected ImageKitPart(ImageKit ik) { this.ik = ik; }
        public void Dispose() { ik = null; }
    }

    internal class ImageKitPager : ImageKitPart { internal ImageKitPager(ImageKit ik) : base(ik) { } }

    internal class ImageKitRenderer : ImageKitPart { internal ImageKitRenderer(ImageKit ik) : base(ik) { } }

    internal class ImageKitPrinter : ImageKitPart { internal ImageKitPrinter(ImageKit ik) : base(ik) { } }

    internal class ImageKitOptions : ImageKitPart { internal ImageKitOptions(ImageKit ik) : base(ik) { } }
}
